/*
 * Runs the lifecycle of inventory events that post no journals. Insert, update and delete only
 * notify the lifecycle visitors, passing null for every journal list. Delete first removes the
 * event's suggestion dismissal records and then notifies the visitors. The insert, update and
 * before-delete hooks are sealed, so subclasses cannot change this flow. A reversal is built by
 * duplicating the event through the repository and reversing the copy.
 */
using System;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.BusinessLayer.API;
using VALNEVIK.Huxley.Services.API.BusinessEventServices.EventLifecycle;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.Accounting.Helpers;
using VALNEVIK.Huxley.Services.Core;
using VALNEVIK.Huxley.Utilities.Context;

namespace VALNEVIK.Huxley.Services.Accounting.Core
{
    public class NonFinancialInventoryEventManagementBase<TIEvent, TINTEvent, TIEventLine>
        : BusinessObjectService<TIEvent, TINTEvent>, 
        INonFinancialInventoryEventBasedService<TIEvent, TIEventLine>
        where TIEvent: class, IAggregateRoot
        where TINTEvent: class, TIEvent, ICloneable<TINTEvent>
        where TIEventLine : class, IBusinessObject
    {
        /// <summary>
        /// Visitors here always receive null for every journal list, so they must handle null.
        /// </summary>
        protected EventLifeCycleVisitorList<NonFinancialInventoryEventManagementBase<TIEvent, TINTEvent, TIEventLine>,
                                            TIEvent,
                                            TINTEvent,
                                            TIEventLine> LifeCycleVisitorList =
            new EventLifeCycleVisitorList<NonFinancialInventoryEventManagementBase<TIEvent, TINTEvent, TIEventLine>,
                                          TIEvent,
                                          TINTEvent,
                                          TIEventLine>();

        protected NonFinancialInventoryEventManagementBase(ICompanyFile cf) : base(cf)
        {
        }

        protected sealed override void OnInsertItem(IDataSession ds, TIEvent item)
        {
            //journal not required in lifecycle
            this.LifeCycleVisitorList.OnInsertEvent(ds, item, null);
        }

        /// <summary>
        /// Always returns an empty list and does not call the base validation, so no delete is
        /// blocked here.
        /// </summary>
        protected override IEnumerable<IValidationResult> PerformDeleteValidation(IDataSession ds, TIEvent itemToDelete)
        {
            return new List<IValidationResult>();
        }

        /// <summary>
        /// Runs before the item is deleted: dismissal records go first, then the visitors are told.
        /// </summary>
        protected sealed override void OnBeforeItemDelete(IDataSession ds, TIEvent itemToDelete)
        {
            //Delete suggestion dismissal data first
            DeleteRecordSuggestionDismissalDeletion.DeleteForBusinessEvent(ds, itemToDelete.Id);

            this.LifeCycleVisitorList.OnDeleteEvent(ds, itemToDelete, null);
        }

        protected sealed override void OnUpdateItem(IDataSession ds, TIEvent item)
        {
            //journals are irrelevant in lifecycle
            this.LifeCycleVisitorList.OnUpdateEvent(ds, item, null, null);
        }

        public IEnumerable<IInventoryTransaction> PreviewEvent(TIEvent evt)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Virtual, so subclasses may override it. The duplicate must implement
        /// IBaseInventoryBasedEvent, or the cast fails. Only the copy is reversed.
        /// </summary>
        public virtual TIEvent GetReversal(TIEvent originalEvent)
        {
            var reversal = (TIEvent)Repository.GetDuplicateItem((TINTEvent)originalEvent);
            ((IBaseInventoryBasedEvent)reversal).Reverse();
            return reversal;
        }
    }
}
