using System;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.API.Services.Validation;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.DataAccessLayer.Data;
using VALNEVIK.Huxley.ServiceModel.Core;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.Utilities;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Core
{
    public partial class BusinessObjectService<TAggregateRoot, TINT> :
        ValidatingService, ISAPIBusinessObjectService<TAggregateRoot>
        where TAggregateRoot : class, IAggregateRoot
        where TINT : TAggregateRoot, ICloneable<TINT>
    {
        public BusinessObjectService( ICompanyFile cf )
            : base( cf )
        {
        }
        public virtual TAggregateRoot GetNewItem()
        {
            Authorize();
            var item = (TAggregateRoot)Repository.GetNewItem();
            OnItemCreated( item );
            return item;
        }
        public virtual IEnumerable<TAggregateRoot> GetAllItems( IDataSession ds )
        {
            Authorize();
            // The result is lazy. It must be enumerated while ds is still open.
            return Repository.GetAllItemsE( (IUnitOfWork)ds ).Cast<TAggregateRoot>();
        }
        public virtual IEnumerable<TAggregateRoot> GetAllItems()
        {
            Authorize();
            // The argument true is passed for reads throughout. Updates pass false and then
            // submit.
            using( var ds = CompanyFile.GetNewUnitOfWork( true ) )
            {
                // ToList forces the read before the unit of work is disposed. Returning the lazy
                // sequence would enumerate against a closed session.
                return GetAllItems( ds ).ToList();
            }
        }
        public virtual IEnumerable<TAggregateRoot> GetMultipleItemsById( IDataSession ds, IEnumerable<int> ids )
        {
            // Null or empty ids return an empty sequence without calling Authorize or opening a
            // session.
            if( ids == null || !ids.Any() )
            {
                return Enumerable.Empty<TAggregateRoot>();
            }

            Authorize();

            // ToList runs the query while ds is still usable. Without it, enumeration could happen
            // after the caller's session is disposed.
            return Repository.GetMultipleItemsById( (IUnitOfWork)ds, ids ).ToList().Cast<TAggregateRoot>();
        }
        public virtual IEnumerable<TAggregateRoot> GetMultipleItemsById( IEnumerable<int> ids )
        {
            if( ids == null || !ids.Any() )
            {
                return Enumerable.Empty<TAggregateRoot>();
            }

            Authorize();

            using( var ds = CompanyFile.GetNewUnitOfWork( true ) )
            {
                return GetMultipleItemsById( ds, ids ).ToList();
            }
        }
        public int ItemCount()
        {
            Authorize();
            using( var ds = CompanyFile.GetNewUnitOfWork( true ) )
            {
                return Repository.ItemCount( ds );
            }
        }
        public virtual TAggregateRoot GetItemById( IDataSession ds, int id )
        {
            Authorize();
            return (TAggregateRoot)Repository.GetItemById( (IUnitOfWork)ds, id );
        }
        public virtual TAggregateRoot GetItemById( int id )
        {
            Authorize();
            using( var ds = CompanyFile.GetNewUnitOfWork( true ) )
            {
                return GetItemById( ds, id );
            }
        }
        public virtual TAggregateRoot GetItemById( int id, bool attachToContext )
        {
            Authorize();
            using( var ds = CompanyFile.GetNewUnitOfWork( true ) )
            {
                Authorize();
                return (TAggregateRoot)Repository.GetItemById( ds, attachToContext, id );
            }
        }
        public bool ItemExists( int id )
        {
            Authorize();
            using( var ds = CompanyFile.GetNewUnitOfWork( true ) )
            {
                return ItemExists( ds, id );
            }
        }
        public bool ItemExists( IDataSession ds, int id )
        {
            Authorize();
            return Repository.ItemExists( ds as IUnitOfWork, id );
        }
        protected virtual void OnItemCreated( TAggregateRoot item )
        {
        }
        /// <summary>
        /// Updates the items through the repository, ignoring validation warnings.
        /// </summary>
        /// <param name="items">The items.</param>
        /// <returns>Successfully updated items are committed to the database.</returns>
        public IEnumerable<TAggregateRoot> UpdateItems( IEnumerable<TAggregateRoot> items )
        {
            IEnumerable<IValidationResult> results;
            return UpdateItems( items, out results, true );
        }
        /// <summary>
        /// Updates the items through the repository.
        /// </summary>
        /// <param name="items">The items.</param>
        /// <param name="validationResults">Use this enumerable to retrieve any warnings and errors from the transaction.</param>
        /// <returns>Successfully updated items are committed to the database.</returns>
        public IEnumerable<TAggregateRoot> UpdateItems( IEnumerable<TAggregateRoot> items, out IEnumerable<IValidationResult> validationResults )
        {
            return UpdateItems( items, out validationResults, false );
        }

        /// <summary>
        /// Opens its own unit of work and submits only when at least one item was updated.
        /// OnAfterItemsUpdateSubmitted runs only after a successful submit.
        /// </summary>
        private IEnumerable<TAggregateRoot> UpdateItems( IEnumerable<TAggregateRoot> items, out IEnumerable<IValidationResult> validationResults, Boolean ignoreValidation )
        {
            Authorize();
			List<TAggregateRoot> updatedItems;
            using( var ds = CompanyFile.GetNewUnitOfWork( false ) )
            {
                // The inner overload builds a List, so this 'as' cast yields a list. An empty list
                // means nothing is submitted. Edits to the attached clones are then dropped when
                // the unit of work is disposed.
                updatedItems = UpdateItems( ds, items, out validationResults, ignoreValidation ) as List<TAggregateRoot>;
                if( updatedItems.Count() > 0 )
                {
                    ds.SubmitChanges();

                    OnAfterItemsUpdateSubmitted( updatedItems );
                }
            }

            return updatedItems;
        }

        /// <summary>
        /// Updates the attached clones one at a time. If any item returns null, the batch result is
        /// empty, so the caller neither submits nor runs OnAfterItemsUpdateSubmitted for that call.
        /// If validation is honoured and any result so far is Critical, the method also returns an
        /// empty list. Items are only committed when every one of them succeeds.
        /// </summary>
        private IList<TAggregateRoot> UpdateItems(IUnitOfWork ds, IEnumerable<TAggregateRoot> items, out IEnumerable<IValidationResult> validationResults, Boolean ignoreValidation)
        {
            var results = new List<IValidationResult>();
            validationResults = results;
            var result = new List<TAggregateRoot>();
            // Clones each item and attaches the clone to this unit of work. Updates act on the
            // clone, so the caller's instance is never the one tracked. The returned items are the
            // clones, not the originals.
            var attachedItems = AttachItems(ds, items);
            var allValidationResults = new List<IValidationResult>();
            foreach (var item in attachedItems)
            {
                IEnumerable<IValidationResult> itemResults;
                var updated = UpdateItem(ds, item, out itemResults, ignoreValidation);
                if (itemResults != null)
                {
                    allValidationResults.AddRange(itemResults);
                }
                if (updated == null)
                {
                    return new List<TAggregateRoot>();
                }
                // The out parameter is only replaced by the accumulated list after an item
                // succeeds. On a null return, the caller gets the empty list set at the start and
                // not the failing item's results.
                validationResults = allValidationResults;
                result.Add(updated);
                if (!ignoreValidation)
                {
                    /* ElseIf - something has been returned from the last update, 
                     * which may have a severity of warning or critical, exit the 
                     * method if warning or critical is present
                     */
                    if (validationResults.Any(x => x.Severity.Equals(Severity.Critical)))
                    {
                        return new List<TAggregateRoot>();
                    }
                }
            }
            return result;
        }

        public TAggregateRoot UpdateItem( TAggregateRoot item )
        {
            IEnumerable<IValidationResult> results;
            return UpdateItem( item, out results, true );
        }

        public TAggregateRoot UpdateItem( TAggregateRoot item, out IEnumerable<IValidationResult> validationResults )
        {
            return UpdateItem( item, out validationResults, false );
        }

        private TAggregateRoot UpdateItem( TAggregateRoot item, out IEnumerable<IValidationResult> validationResults, Boolean ignoreValidation )
        {
            if ( item == null )
            {
                throw new HuxleyApplicationException( ExceptionCodes.TransactionErrorNullItem );
            }

            var items = new List<TAggregateRoot> { item };
            // FirstOrDefault gives null when the batch returned empty, meaning the update was
            // blocked.
            return UpdateItems( items, out validationResults, ignoreValidation ).FirstOrDefault();
        }

        /// <param name="ds">IQuent context to write to</param>
        /// <param name="item">The item to update</param>
        /// <param name="validationResults">Output. Any warnings or non-blocking exceptions that occurred within method</param>
        /// <returns>The updated item</returns>
        public virtual TAggregateRoot UpdateItem( IDataSession ds, TAggregateRoot item, out IEnumerable<IValidationResult> validationResults, bool ignoreValidation )
        {
            // The TINT cast throws InvalidCastException for any item that is not a TINT.
            // Validation errors surface as HuxleyValidationException rather than a null return.
            return ValidateAndUpdateItem(ds, (TINT)item, out validationResults, ignoreValidation);
        }

        public virtual TAggregateRoot UpdateItem( IDataSession ds, TAggregateRoot item )
        {
            return UpdateItem( ds, item, false );
        }

        public virtual TAggregateRoot UpdateItem( IDataSession ds, TAggregateRoot item, bool validateItem )
        {
            IEnumerable<IValidationResult> results;
            // validateItem is inverted into ignoreValidation. Passing true means validate, which
            // is the opposite sense of the private overloads.
            return UpdateItem( ds, item, out results, !validateItem);
        }

        public virtual TAggregateRoot UpdateItem( IDataSession ds, TAggregateRoot item, out IEnumerable<IValidationResult> validationResults )
        {
            return UpdateItem( ds, item, out validationResults, false );
        }

        /// <summary>
        /// Attaches the items so that they update the correct context. Updates an attached copy so that it is 
        /// thread safe and not sharing a reference with other contexts.
        /// </summary>
        /// <param name="uow">The context to attach items to</param>
        /// <param name="items">The items to clone and attach</param>
        /// <returns>A new enumerable containing the attached and updated versions of the items passed in</returns>
        protected virtual IEnumerable<TAggregateRoot> AttachItems( IUnitOfWork uow, IEnumerable<TAggregateRoot> items )
        {
            var results = new List<TAggregateRoot>();
            foreach( var item in items )
            {
                var clonedItem = ((TINT)item).Clone();
                Repository.Attach( uow, clonedItem );
                results.Add( clonedItem as TAggregateRoot );
            }
            return results;
        }

        /// <summary>
        /// Validates and updates the item.
        /// </summary>
        /// <param name="ds">The ds.</param>
        /// <param name="item">The item.</param>
        /// <param name="validationResults">The validation results.</param>
        protected TAggregateRoot ValidateAndUpdateItem( IDataSession ds, TINT item, out IEnumerable<IValidationResult> validationResults )
        {
            return ValidateAndUpdateItem( ds, item, out validationResults, true );
        }
        protected TAggregateRoot ValidateAndUpdateItem( IDataSession ds, TINT item )
        {
            IEnumerable<IValidationResult> validationResults;
            return ValidateAndUpdateItem( ds, item, out validationResults, true );
        }

        /// <summary>
        /// Skips validation entirely. It still runs OnUpdateItem, the repository update and
        /// OnAfterItemUpdated, in that order.
        /// </summary>
        protected TAggregateRoot UpdateItemWithNoValidation( IDataSession ds, TINT item )
        {
            OnUpdateItem( ds, item );
            UpdateItemToRepository( (IUnitOfWork)ds, item );
            OnAfterItemUpdated( ds, item );
            return item;
        }

        /// <summary>
        /// Performs the update validation.
        /// </summary>
        /// <param name="ds">The ds.</param>
        /// <param name="item">The item.</param>
        private bool PerformUpdateValidation( IDataSession ds, TINT item, out IEnumerable<IValidationResult> validationResults )
        {
            OnBeforeUpdateValidation( ds, item );
            validationResults = PerformUpdateValidation( ds, item );
            // Only Error results throw. Warnings and other severities are returned to the caller
            // through the out parameter.
            var itemResults = validationResults.Where( v => v.Severity == Severity.Error );
            if( itemResults.Any() )
            {
                throw new HuxleyValidationException( itemResults );
            }
            return true;
        }

        /// <summary>
        /// Performs the update validation.
        /// </summary>
        /// <param name="ds">The ds.</param>
        /// <param name="entity">The entity.</param>
        protected virtual IEnumerable<IValidationResult> PerformUpdateValidation( IDataSession ds, TAggregateRoot entity )
        {
            return ValidateAggregate( ds, entity );
        }

        protected virtual void OnUpdateItem( IDataSession ds, TAggregateRoot item )
        {
        }

        protected virtual void OnAfterItemsUpdateSubmitted( IEnumerable<TAggregateRoot> items )
        {
        }

        protected virtual void OnAfterItemsDeleteSubmitted( IEnumerable<TAggregateRoot> items )
        {
        }

        protected virtual void OnBeforeUpdateValidation( IDataSession ds, TAggregateRoot item )
        {
        }

        protected virtual void OnAfterItemUpdated( IDataSession ds, TAggregateRoot item )
        {
        }

        protected virtual void UpdateItemToRepository( IUnitOfWork ds, TINT item )
        {
            Repository.Update( ds, item );
        }

        /// <summary>
        /// Simple interface method to allow standard services to delete items. Always performs validation;
        /// warnings do not stop the delete. If the data context doesn't submit the iquent context will have no updates
        /// </summary>
        /// <param name="itemToDelete">The item to delete.</param>
        public void DeleteItem( int itemToDelete )
        {
            // Unlike DeleteItems, this calls no Authorize here. The inner DeleteItem calls it.
            using( var ds = CompanyFile.GetSummaryDataSession( false ) )
            {
                IEnumerable<IValidationResult> recieved;
                // Passes false, so warnings never stop this delete. Only Error results, which
                // throw, prevent the submit.
                var deleted = DeleteItem( ds, itemToDelete, out recieved, false );
                ds.SubmitChanges();
                OnAfterItemsDeleteSubmitted( new[] { deleted } );
            }
        }

        public virtual bool DeleteItems( IEnumerable<int> items )
        {
            IEnumerable<IValidationResult> validationResults;
            return DeleteItems( items, out validationResults );
        }

        /// <summary>
        /// Deletes the items.
        /// </summary>
        /// <param name="items">The items.</param>
        /// <returns>True if all items were deleted, false if deletion fails</returns>
        public virtual bool DeleteItems( IEnumerable<int> items, out IEnumerable<IValidationResult> results )
        {
            Authorize();
            results = new List<IValidationResult>();

            using( var ds = CompanyFile.GetSummaryDataSession( false ) )
            {
                var deletedItems = new List<TAggregateRoot>();

                foreach( var item in items )
                {
                    IEnumerable<IValidationResult> validationResults;
                    // Passes true, so any result blocks the delete. The first blocked item returns
                    // false before SubmitChanges. Deletes queued earlier in this session are
                    // discarded when it is disposed.
                    var deletedItem = DeleteItem( ds, item, out validationResults, true );
                    // Union drops results that are equal to ones already collected. Duplicate
                    // entries across items therefore appear only once.
                    results = results.Union( validationResults );

                    // if the item couldn't be deleted, null is returned; exit without submitting
                    if( deletedItem == null )
                    {
                        return false;
                    }

                    deletedItems.Add( deletedItem );
                }

                // commit the changes to the database.
                ds.SubmitChanges();
                OnAfterItemsDeleteSubmitted( deletedItems );
                return true;
            }
        }


        /// <summary>
        /// First boolean return value. Controls whether any results returned should be returned as warnings, I.E if true will go through all checks
        /// including a rule check with a severity of warning. If a warning is returned we will return null and let the client know that we couldn't
        /// complete the command. If returnValidationWarnings is false then no checks with a severity of warning are performed and the item will
        /// be deleted.
        /// </summary>
        protected virtual TAggregateRoot DeleteItem( IDataSession ds, int itemId, out IEnumerable<IValidationResult> results, bool returnValidationWarnings )
        {
            Authorize();

            var deletedItem = GetItemById( ds, itemId );
            // Returns null when delete validation reports any result and
            // returnValidationWarnings is true. A missing item ends in the exception thrown
            // below, not in null.
            if( !DeleteItem( ds, deletedItem, out results, returnValidationWarnings ) )
            {
                return null;
            }
            return deletedItem;
        }

        /// <summary>
        /// Rules: a null item throws NotFoundDeleteValidation. Any Error result throws
        /// HuxleyValidationException. With returnValidationWarnings set, any other result at all,
        /// not just a warning, returns false before any repository change. The hooks run in the
        /// order OnBeforeItemDelete, delete, OnAfterItemDelete.
        /// </summary>
        protected virtual bool DeleteItem( IDataSession ds, TAggregateRoot itemToDelete, out IEnumerable<IValidationResult> results, bool returnValidationWarnings )
        {
            if( itemToDelete == null )
            {
                throw new HuxleyValidationException( new ValidationResult
                {
                    BusinessObject = itemToDelete,
                    Code = ValidationCodes.NotFoundDeleteValidation,
                    Severity = Severity.Error
                } );
            }
            results = PerformDeleteValidation( ds, itemToDelete );
            var itemResults = results.Where( v => v.Severity == Severity.Error );
            if( itemResults.Any() )
            {
                throw new HuxleyValidationException( itemResults );
            }

            // Count() > 0 here covers every non-Error severity, since Errors have already thrown
            // above. For example, one Information result still blocks the delete.
            if( returnValidationWarnings && results.Count() > 0 )
            {
                // we've encountered a warning that breaks our configured return status, return false and let the caller know the job hasn't been done
                return false;
            }

            OnBeforeItemDelete( ds, itemToDelete );
            DeleteItemFromRepository( ds, (TINT)itemToDelete );
            OnAfterItemDelete( ds, itemToDelete );
            return true;
        }


        /// <summary>
        /// Returns a list of warning and errors that occured during the delete, if there are any warnings the delete process will halt and return false this allows
        /// calling code to step in and change behaviour if it desires.
        /// </summary>
        public bool DeleteItem( IDataSession ds, int itemId, out IEnumerable<IValidationResult> results )
        {
            // Honours warnings. The caller's session is left unsubmitted, and the caller decides
            // whether to submit.
            return DeleteItem( ds, itemId, out results, true ) != null;
        }
        public bool DeleteItem( IDataSession ds, int itemId )
        {
            IEnumerable<IValidationResult> unused;
            // Ignores warnings. Only Error results, which throw, prevent the delete.
            return DeleteItem( ds, itemId, out unused, false ) != null;
        }
        public bool DeleteItem( int itemId, out IEnumerable<IValidationResult> results )
        {
            using( var ds = CompanyFile.GetSummaryDataSession( false ) )
            {
                // Honours warnings. Any validation result leaves the session unsubmitted and
                // returns false.
                var deletedItem = DeleteItem( ds, itemId, out results, true );

                if( deletedItem != null )
                {
                    // only save changes if we could delete item without warning
                    ds.SubmitChanges();
                    OnAfterItemsDeleteSubmitted( new[] { deletedItem } );
                    return true;
                }
            }

            return false;
        }

        public virtual bool DeleteItem( IDataSession ds, TAggregateRoot item, out IEnumerable<IValidationResult> validationResults )
        {
            return DeleteItem( ds, item, out validationResults, true );
        }
        public virtual bool DeleteItem( IDataSession ds, TAggregateRoot item )
        {
            IEnumerable<IValidationResult> results;
            return DeleteItem( ds, item, out results, false );
        }

        protected virtual void OnBeforeItemDelete( IDataSession ds, TAggregateRoot itemToDelete )
        {
        }

        protected virtual void OnAfterItemDelete( IDataSession ds, TAggregateRoot itemThatWasDeleted )
        {
        }

        protected virtual IEnumerable<IValidationResult> PerformDeleteValidation( IDataSession ds, TAggregateRoot itemToDelete )
        {
            return new List<IValidationResult>();
        }

        protected virtual void DeleteItemFromRepository( IDataSession ds, TINT itemToDelete )
        {
            Repository.Delete( (IUnitOfWork)ds, itemToDelete );
        }

        public virtual IEnumerable<TAggregateRoot> InsertItems( IEnumerable<TAggregateRoot> items )
        {
            Authorize();
            IEnumerable<IValidationResult> results;
            return InsertItems( items, out results, true );
        }

        public virtual IEnumerable<TAggregateRoot> InsertItems( IEnumerable<TAggregateRoot> items, out IEnumerable<IValidationResult> validationResults )
        {
            Authorize();
            return InsertItems( items, out validationResults, false );
        }

        /// <summary>
        /// With ignoreWarnings false, a Critical result returns an empty sequence and nothing is
        /// submitted.
        /// </summary>
        protected internal virtual IEnumerable<TAggregateRoot> InsertItems( IEnumerable<TAggregateRoot> items, out IEnumerable<IValidationResult> validationResults, bool ignoreWarnings )
        {
            using( var ds = CompanyFile.GetSummaryDataSession( false ) )
            {
                // validateItem is always true here. Errors throw inside the call, before anything
                // is submitted.
                var result = InsertItems( ds, items, out validationResults, true, ignoreWarnings );
                if( !ignoreWarnings )
                {
                    /* ElseIf - something has been returned from the last update, 
	                * which may have a severity of warning or critical, exit the 
	                * method if warning or critical is present
	                */
                    if( validationResults.Any( x => x.Severity.Equals( Severity.Critical ) ) )
                    {
                        return Enumerable.Empty<TAggregateRoot>();
                    }
                }
                ds.SubmitChanges();

                OnAfterItemsInserted( result );

                return result;
            }
        }

        protected internal virtual IEnumerable<TAggregateRoot> InsertItems( IDataSession ds, IEnumerable<TAggregateRoot> items, out IEnumerable<IValidationResult> validationResults, bool validateItem, bool ignoreWarnings )
        {
            // Returns the inserted clones, in input order. These are not the instances that were
            // passed in.
            var result = new List<TAggregateRoot>();
            validationResults = new List<IValidationResult>();
            if( validateItem )
            {
                // Validates every item before inserting any. A single Error anywhere therefore
                // aborts the whole batch before the repository sees it.
                validationResults = IsValidationSuccessful( ds, items );
                if( validationResults.Any( x => x.Severity.Equals( Severity.Error ) ) )
                {
                    throw new HuxleyValidationException( validationResults );
                }
                if( !ignoreWarnings )
                {
                    /* ElseIf - something has been returned from the last update, 
	                * which may have a severity of warning or critical, exit the 
	                * method if warning or critical is present
	                */
                    if( validationResults.Any( x => x.Severity.Equals( Severity.Critical ) ) )
                    {
                        // something bad has happened, exit
                        return Enumerable.Empty<TAggregateRoot>();
                    }
                }
            }

            foreach( var item in items )
            {
                IEnumerable<IValidationResult> itemResults;
                // Each item is inserted with validateItem false, since the batch was validated
                // above. Running PerformInsertValidation again here would call
                // OnBeforeInsertValidation a second time per item.
                result.Add( InsertItem( ds, item, false, out itemResults, true, true ) );
            }
            return result;
        }

        private IEnumerable<IValidationResult> IsValidationSuccessful( IDataSession ds, IEnumerable<TAggregateRoot> items )
        {
            var allResults = new List<IValidationResult>();
            foreach( var item in items )
            {
                OnBeforeInsertValidation( ds, item );
                var results = PerformInsertValidation( ds, item );
                if( results != null )
                {
                    allResults.AddRange( results );
                }
            }
            return allResults;
        }

        public virtual IEnumerable<TAggregateRoot> InsertItems( IDataSession ds, IEnumerable<TAggregateRoot> items )
        {
            Authorize();
            IEnumerable<IValidationResult> validationResults;
            return InsertItems( ds, items, out validationResults, true, true );
        }
        public virtual IEnumerable<TAggregateRoot> InsertItems( IDataSession ds, IEnumerable<TAggregateRoot> items, out IEnumerable<IValidationResult> validationResults )
        {
            Authorize();
            return InsertItems( ds, items, out validationResults, true, false );
        }

        public virtual TAggregateRoot InsertItem( TAggregateRoot item )
        {
            Authorize();
            IEnumerable<IValidationResult> results;
            return InsertItem( item, out results, true );
        }
        public virtual TAggregateRoot InsertItem( TAggregateRoot item, out IEnumerable<IValidationResult> validationResults )
        {
            Authorize();
            return InsertItem( item, out validationResults, false );
        }

        protected internal virtual TAggregateRoot InsertItem( TAggregateRoot item, out IEnumerable<IValidationResult> validationResults, bool ignoreWarnings )
        {
            if( item == null )
            {
                throw new HuxleyApplicationException( ExceptionCodes.TransactionErrorNullItem );
            }

            var items = new List<TAggregateRoot> { item };
            // FirstOrDefault yields null when the batch returned empty because of a Critical
            // result.
            return InsertItems( items, out validationResults, ignoreWarnings ).FirstOrDefault();
        }

        protected internal virtual TAggregateRoot InsertItem( IDataSession ds, TAggregateRoot item, bool validateItem, out IEnumerable<IValidationResult> validationResults, bool ignoreWarnings, bool throwOnError = true )
        {
            validationResults = Enumerable.Empty<IValidationResult>();
            if( validateItem )
            {
                OnBeforeInsertValidation( ds, item );
                validationResults = PerformInsertValidation( ds, item );
                // When throwOnError is false, Error results do not throw. Only a Critical result
                // can stop the insert, and only while ignoreWarnings is false.
                if( throwOnError && validationResults.Count( x => x.Severity.Equals( Severity.Error ) ) > 0 )
                {
                    throw new HuxleyValidationException( validationResults );
                }
                if( !ignoreWarnings )
                {
                    /* ElseIf - something has been returned from the last update, 
	                * which may have a severity of warning or critical, exit the 
	                * method if warning or critical is present
	                */
                    if( validationResults.Any( x => x.Severity.Equals( Severity.Critical ) ) )
                    {
                        // something bad has happened, exit
                        return null;
                    }
                }
            }
            try
            {
                // The item is copied here, so the UID, the timestamp and any hook changes apply to
                // the copy and never to the caller's item.
                var insertedItem = ((TINT)item).Clone();

                // check to see if we have UID support and set it
                SetInsertedEntityUID( insertedItem );

                SetUpdatedEntityTimeStamps( insertedItem );


                OnInsertItem( ds, insertedItem );

                InsertItemToRepository( ds, insertedItem );
                OnAfterItemInserted( ds, insertedItem );
                return insertedItem;
            }
            catch( HuxleyApplicationException )
            {
                throw;
            }
            catch( Exception ex )
            {
                throw new HuxleyApplicationException( ExceptionCodes.AddItemsFailed, ex );
            }
        }

        /// <summary>
        /// Setups the UID if the item type supports it.
        /// </summary>
        /// <param name="item">The item.</param>
        private static void SetInsertedEntityUID( dynamic item )
        {
            var UIDInsert = item as IEntityUidSupport;

            // if it supports insert of UID then do it, but only if the object doesn't allready have one
            if( UIDInsert != null )
            {
                // A new Guid is assigned unless the item asks to keep its own UID and that UID is
                // non-null and non-empty. When UseSuppliedUid is false, any existing UID is always
                // replaced.
                if( !UIDInsert.UseSuppliedUid || UIDInsert.UID == Guid.Empty || !UIDInsert.UID.HasValue )
                {
                    UIDInsert.UID = Guid.NewGuid();
                }
            }
            else
            {
                // Fallback for types without the interface: any public property named UID is
                // overwritten with a new Guid. Assignment through dynamic throws at runtime if the
                // property's type cannot take a Guid or the property has no setter.
                if( item.GetType().GetProperty( "UID" ) != null )
                {
                    item.UID = Guid.NewGuid();
                }
            }
        }

        /// <summary>
        /// Setups the last modified.
        /// </summary>
        /// <param name="item">The item.</param>
        private static void SetUpdatedEntityTimeStamps( TAggregateRoot item )
        {
            var entity = item as IEntityTimeStampSupport;
            if( entity != null )
            {
                entity.LastModified = DateUtility.NowForServices();
            }
        }

        public virtual TAggregateRoot InsertItem( IDataSession ds, TAggregateRoot item )
        {
            Authorize();
            IEnumerable<IValidationResult> itemResults;
            return InsertItem( ds, item, true, out itemResults, true, true );
        }
        public virtual TAggregateRoot InsertItem( IDataSession ds, TAggregateRoot item, bool validateItem )
        {
            Authorize();
            IEnumerable<IValidationResult> itemResults;
            return InsertItem( ds, item, validateItem, out itemResults, true, true );
        }
        public virtual TAggregateRoot InsertItem( IDataSession ds, TAggregateRoot item, bool validateItem, out IEnumerable<IValidationResult> validationResults )
        {
            Authorize();
            return InsertItem( ds, item, validateItem, out validationResults, false, true );
        }

        protected virtual void OnAfterItemsInserted( IEnumerable<TAggregateRoot> items )
        {
        }
        protected virtual void OnAfterItemInserted( IDataSession ds, TAggregateRoot item )
        {
        }

        protected virtual IEnumerable<IValidationResult> PerformInsertValidation( IDataSession ds, TAggregateRoot entity )
        {
            return ValidateAggregate( ds, entity );
        }

        protected virtual void InsertItemToRepository( IDataSession ds, TINT item )
        {
            Repository.Insert( (IUnitOfWork)ds, item );
        }

        protected virtual void OnBeforeInsertValidation( IDataSession ds, TAggregateRoot item )
        {
        }

        protected virtual void OnInsertItem( IDataSession ds, TAggregateRoot item )
        {
        }

        /// <summary>
        /// Resolved from the company file's factory on every access, and never cached in this
        /// service.
        /// </summary>
        protected IRepository<TINT> Repository
        {
            get
            {
                return CompanyFile.RepositoryFactory.GetRepository<TINT>();
            }
        }

        /// <summary>
        /// Returns false only if there are Critical results and Proceed on the newly created
        /// arguments is false.
        /// </summary>
        private static bool ProcessWarnings( IEnumerable<IValidationResult> validationResults )
        {
            var warnings = validationResults.Where( v => v.Severity == Severity.Critical );
            if( warnings.Any() )
            {
                var arguments = new WarningsConfirmationEventArgs( warnings );
                if( arguments.Proceed == false )
                {
                    return false;
                }
            }
            return true;
        }

        public override IEnumerable<IValidationResult> Validate( object entity )
        {
            return GetValidationService().Validate( entity );
        }

        public override IEnumerable<IValidationResult> ValidateAggregate( IAggregateRoot entity )
        {
            return GetValidationService().ValidateAggregate( entity );
        }

        public virtual IEnumerable<IValidationResult> ValidateAggregate( IDataSession ds, IAggregateRoot entity )
        {
            return GetValidationService().ValidateAggregate( ds, entity );
        }

        public override IEnumerable<IValidationResult> Validate( object entity, string propertyName )
        {
            return GetValidationService().Validate( entity, propertyName );
        }

        public override IEnumerable<IValidationResult> Validate( object entity, IEnumerable<string> propertyNames )
        {
            return GetValidationService().Validate( entity, propertyNames );
        }

        public override IEnumerable<IBusinessRuleDescriptor> GetValidationRules( Type t )
        {
            return GetValidationService().GetValidationRules( t );
        }

        /// <summary>
        /// A new validation service is created for each call. The cast throws if the created
        /// service does not implement ISAPIValidationService.
        /// </summary>
        private ISAPIValidationService GetValidationService()
        {
            return (ISAPIValidationService)CompanyFile.Application.CreateService<IValidationService>( CompanyFile );
        }
    }
}
