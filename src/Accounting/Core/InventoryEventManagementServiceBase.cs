/*
 * Carries out the journal side of inserting, updating, deleting and previewing a business event
 * that affects inventory. On insert, one journal transaction is built from the event and passed to
 * the lifecycle visitors. It is then given audit data and stored through the journal service,
 * linked to the event. On update, the event's existing journals are read first and the visitors
 * see both the old and the new set. The old journals are then deleted as a system delete, and the
 * new ones are inserted with the deleted list passed along. Preview builds the same transactions
 * inside a unit of work that is never committed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Transactions;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.BusinessLayer.API;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.Entities;
using VALNEVIK.Huxley.Services.API.BusinessEventServices.EventLifecycle;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.Events;
using VALNEVIK.Huxley.Services.Accounting.Helpers;
using VALNEVIK.Huxley.Services.Core;
using VALNEVIK.Huxley.Utilities.Context;
using VALNEVIK.Huxley.VersionIndependent.BusinessLayer.Filters;

namespace VALNEVIK.Huxley.Services.Accounting.Core
{
    /// <summary>
    /// Service base implementation for events relevant to inventory (Invoice, Bill, Availability, Process, Assembly etc.)
    /// </summary>
    public abstract class InventoryEventManagementServiceBase<TIEvent, TINTEvent, TIEventLine>
        : EventManagementServiceBase<TIEvent, TINTEvent>
        where TIEvent: class, IBusinessEventBase
        where TIEventLine : class, IBusinessObjectLine
        where TINTEvent : class, TIEvent, ICloneable<TINTEvent>, ISAPIBusinessEvent, IAggregateRoot
    {
        /// <summary>
        /// Visitors are created per service instance and are called at each insert, update, delete
        /// and preview. They always run before any journal is stored or deleted, so they see the
        /// transactions while they are still unsaved.
        /// </summary>
        protected EventLifeCycleVisitorList<InventoryEventManagementServiceBase<TIEvent, TINTEvent, TIEventLine>,
                                            TIEvent,
                                            TINTEvent,
                                            TIEventLine> LifeCycleVisitorList =
            new EventLifeCycleVisitorList<InventoryEventManagementServiceBase<TIEvent, TINTEvent, TIEventLine>,
                                          TIEvent,
                                          TINTEvent,
                                          TIEventLine>();
        
        protected InventoryEventManagementServiceBase(ICompanyFile cf) : base(cf)
        {
        }

        /// <summary>
        /// Order matters: visitors first, then audit, then storage. The visitors get a new list of
        /// the same transaction objects, so they can change those objects but cannot add to or
        /// remove from the set that is stored.
        /// </summary>
        protected override void OnInsertEvent(IDataSession ds, TIEvent item)
        {
            var journalTransactions = GetTransactionsToBeCreatedForEvent(item);

            this.LifeCycleVisitorList.OnInsertEvent(ds, item,
                                        journalTransactions.Cast<IJournalTransaction>().ToList());

            // add audit data on insert for each transaction
            journalTransactions.ForEach(jt => OnInsertAuditJournalTransaction(ds, item, jt));

            // Null is passed for the deleted transactions because an insert replaces no existing
            // journals.
            this.InsertJournals(item, ds, journalTransactions, null);
        }


        /// <summary>
        /// Adds nothing to the base results; they are only copied into a new list.
        /// </summary>
        protected override IEnumerable<IValidationResult> PerformDeleteValidation(IDataSession ds, TIEvent itemToDelete)
        {
            var res = new List<IValidationResult>();

            res.AddRange(base.PerformDeleteValidation(ds, itemToDelete));

            return res;
        }

        protected override void OnDeleteEvent(IDataSession ds, TIEvent eventToDelete)
        {
            // Suggestion dismissal records for the event's id are removed before the journals are
            // read or deleted.
            DeleteRecordSuggestionDismissalDeletion.DeleteForBusinessEvent(ds, eventToDelete.Id);

            var transList = this.GetJournalsToDeleteForEvent(ds, eventToDelete);

            this.LifeCycleVisitorList.OnDeleteEvent(ds, eventToDelete, transList.Cast<IJournalTransaction>().ToList());

            // Passes false for isSystemDelete, whereas OnUpdateEvent passes true for journals that
            // are being replaced.
            DeleteJournals(ds, transList, false);
        }

        protected override void OnUpdateEvent(IDataSession ds, TIEvent editedEvent)
        {
            // Read by event id before anything is written, so this list holds only the journals
            // that existed before the edit.
            var deletedJournals = GetJournalsToDeleteForEvent(ds, editedEvent);

            var journalTransactions = this.GetTransactionsToBeCreatedForEvent(editedEvent);

            this.LifeCycleVisitorList.OnUpdateEvent(ds, 
                                    editedEvent, 
                                    deletedJournals.Cast<IJournalTransaction>().ToList(), 
                              journalTransactions.Cast<IJournalTransaction>().ToList());

            // The old journals are removed before the new ones are inserted. The same deleted list
            // then goes to the audit step and to InsertTransaction, which lets both relate each
            // new journal to the ones it replaces.
            this.DeleteJournals(ds, deletedJournals, true);
            // add audit data on insert for each transaction
            journalTransactions.ForEach(j => OnInsertAuditJournalTransaction(ds, editedEvent, j, deletedJournals.Cast<ISAPIJournalTransaction>()));
            this.InsertJournals(editedEvent, ds, journalTransactions, deletedJournals);
        }

        /// <summary>
        /// The repository needs the concrete TINTEvent type, and the duplicate must implement
        /// IBaseInventoryBasedEvent, or a cast fails. Reverse is called on the duplicate, never on
        /// originalEvent.
        /// </summary>
        public override TIEvent GetReversal(TIEvent originalEvent)
        {
            var reversal = (TIEvent)Repository.GetDuplicateItem((TINTEvent)originalEvent);
            ((IBaseInventoryBasedEvent)reversal).Reverse();
            return reversal;
        }

        protected void InsertJournals(TIEvent item, IDataSession ds, List<ISAPIJournalTransaction> journalTransactions, List<ISAPIJournalTransaction> deletedTransactions)
        {
            foreach (var currentJournalTransaction in journalTransactions)
            {
                this.InsertJournalTransaction(ds, item, currentJournalTransaction, deletedTransactions);
            }
        }

        /// <summary>
        /// Always returns a list holding exactly one transaction, the one built by
        /// CreateJournalTransaction.
        /// </summary>
        protected List<ISAPIJournalTransaction> GetTransactionsToBeCreatedForEvent(TIEvent item)
        {
            var journalTransactions = new List<ISAPIJournalTransaction>();

            var jt = this.CreateJournalTransaction(item);

            journalTransactions.Add(jt);

            return journalTransactions;
        }

        /// <summary>
        /// An event that has no id yet is linked by object reference. An event that already has an
        /// id is linked by that id.
        /// </summary>
        protected void InsertJournalTransaction(IDataSession dataSession, TIEvent accountingEvent, ISAPIJournalTransaction journalTransaction, List<ISAPIJournalTransaction> deletedTransactions)
        {
            if (accountingEvent.Id.IsNew())
            {
                journalTransaction.BusinessEvent = accountingEvent;
            }
            else
            {
                journalTransaction.BusinessEventID = accountingEvent.Id;
            }

            this.JournalServiceInstance.InsertTransaction(dataSession, journalTransaction, true, deletedTransactions);
        }

        protected void DeleteJournals(IDataSession ds, List<ISAPIJournalTransaction> transList, bool isSystemDelete)
        {
            foreach (ISAPIJournalTransaction trans in transList)
            {
                // Don't new 2 objects - use the one passed back from collection
                this.JournalServiceInstance.DeleteTransaction(ds, trans, isSystemDelete);
            }
        }

        /// <summary>
        /// The query result is copied into a list so that callers can cast, pass, audit and delete
        /// the same snapshot several times.
        /// </summary>
        private List<ISAPIJournalTransaction> GetJournalsToDeleteForEvent(IDataSession ds, TIEvent eventToDelete)
        {
            var transactions = this.JournalServiceInstance.GetTransactionsByEvent(ds, eventToDelete.Id).Cast<ISAPIJournalTransaction>();
            var jt = new List<ISAPIJournalTransaction>();
            jt.AddRange(transactions);

            return jt;
        }

        /// <summary>
        /// Used for preview only: the unit of work is disposed with no commit call, and the unsaved
        /// transactions are returned after the visitors have seen them.
        /// </summary>
        protected override IEnumerable<IJournalTransaction> PreviewJournal(TIEvent accountingEvent)
        {
            using (IUnitOfWork uow = this.CompanyFile.GetNewUnitOfWork(true))
            {
                var journalTransactions = GetTransactionsToBeCreatedForEvent(accountingEvent);

                this.LifeCycleVisitorList.OnPreviewJournal(uow, accountingEvent,
                                        journalTransactions.Cast<IJournalTransaction>().ToList());
                // let transactions be rolled back...
                return journalTransactions.Cast<IJournalTransaction>();
                
            }
        }
    }
}
