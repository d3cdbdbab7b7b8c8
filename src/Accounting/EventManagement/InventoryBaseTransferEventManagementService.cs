/*
 * Turns inventory-based transfer events into journal transactions and keeps those journals in step
 * as events are inserted, updated, deleted or previewed. Each lifecycle override builds at most
 * one journal through CreateJournalTransaction and hands the event and its journals to the
 * registered lifecycle visitors. It then writes or removes the journals through
 * JournalServiceInstance. On update, the journals already stored for the event have their
 * reconciliation status copied onto the replacements, are deleted, and the new journals are
 * inserted. Reversals are built by duplicating the event through the repository and calling
 * Reverse on the copy.
 */
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.BusinessLayer.API;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Framework.Utilities;
using VALNEVIK.Huxley.Services.Accounting.Core;
using VALNEVIK.Huxley.Services.Accounting.Helpers;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.API.Events;
using VALNEVIK.Huxley.Services.Entities;
using VALNEVIK.Huxley.Utilities.Context;

namespace VALNEVIK.Huxley.Services.Accounting.EventManagement
{
	public abstract class
		InventoryBaseTransferEventManagementService<TIEvent, TINTEvent, TIEventLine> : BaseTransferEventManagementService
		<TIEvent, TINTEvent>
		where TIEvent : class, IBaseTransferEvent, IBusinessEventBase
		where TINTEvent : class, TIEvent, ICloneable<TINTEvent>, ISAPIBaseTransferEvent, IBusinessEventBase
		where TIEventLine : class, IBusinessObjectLine
	{
		private JournalTransactionService _journalTransactionService;
		/// <summary>
		/// Derived services register visitors here, for example from their constructors. Every
		/// lifecycle override forwards the event and its journal list to this list before any
		/// journal is inserted or deleted.
		/// </summary>
		protected EventLifeCycleVisitorList<InventoryBaseTransferEventManagementService<TIEvent, TINTEvent, TIEventLine>,
			TIEvent, TINTEvent, TIEventLine> LifeCycleVisitorList =
				new EventLifeCycleVisitorList<
					InventoryBaseTransferEventManagementService<TIEvent, TINTEvent, TIEventLine>, TIEvent, TINTEvent,
					TIEventLine>();

		protected InventoryBaseTransferEventManagementService(ICompanyFile cf) : base(cf)
		{
		}

		protected override void OnUpdateEvent(IDataSession ds, TIEvent editedEvent)
		{
			// The journals already stored under the event's Id are the ones being replaced. They
			// are cast to the SAPI interface because the reconciliation helper and the insert path
			// take that type.
			var deletedJournals = GetJournalsToDeleteForEvent(ds, editedEvent).Cast<ISAPIJournalTransaction>().ToList();
			var newJournals = GetTransactionsToBeCreatedForEvent(editedEvent);


			// Visitors see both the old and the new journals while the old ones still exist.
			LifeCycleVisitorList.OnUpdateEvent(ds, editedEvent, deletedJournals.Cast<IJournalTransaction>().ToList(), newJournals.Cast<IJournalTransaction>().ToList());

			// This must run before DeleteJournals, while the old journals can still be read.
			new JournalReconcilationHelper().CopyReconcilationStatus(ds, JournalTransactionService, deletedJournals, newJournals);

			// These deletes pass true, whereas OnDeleteEvent passes false.
			DeleteJournals(ds, deletedJournals, true);
			// Audit records are written before the new journals are inserted, whereas
			// OnInsertEvent inserts first and audits afterwards.
			newJournals.ForEach(j => OnInsertAuditJournalTransaction(ds, editedEvent, j, deletedJournals));
			InsertJournals(editedEvent, ds, newJournals, deletedJournals);
			UpdateCardInformation(ds, editedEvent);
		}

		private JournalTransactionService JournalTransactionService 
		{ 
			get
			{
				// The service is created on first use and reused for the lifetime of this
				// instance.
				return _journalTransactionService ?? (_journalTransactionService = new JournalTransactionService(this.CompanyFile));
			} 
		}

		protected override void OnDeleteEvent(IDataSession ds, TIEvent eventToDelete)
		{
			base.OnDeleteEvent(ds, eventToDelete);

			// The list starts empty and this method never queries stored journals. Only journals
			// that the visitors add to it are deleted.
			List<IJournalTransaction> deletedJournals = new List<IJournalTransaction>();

			LifeCycleVisitorList.OnDeleteEvent(ds, eventToDelete, deletedJournals);

			DeleteJournals(ds, deletedJournals, false);
		}

		protected override void OnInsertEvent(IDataSession ds, TIEvent eventToInsert)
		{
			var newJournals = GetTransactionsToBeCreatedForEvent(eventToInsert);

			LifeCycleVisitorList.OnInsertEvent(ds, eventToInsert, newJournals.Cast<IJournalTransaction>().ToList());

			// A new event has no earlier journals to replace, so null is passed as the deleted
			// list.
			InsertJournals(eventToInsert, ds, newJournals, null);
			newJournals.ForEach(jt => OnInsertAuditJournalTransaction(ds, eventToInsert, jt, null));
			UpdateCardInformation(ds, eventToInsert);
		}

		protected override IEnumerable<IJournalTransaction> PreviewJournal(TIEvent accountingEvent)
		{
			// Preview opens a transaction scope and a unit of work so that visitors have a data
			// session to work with. This method returns the journals without inserting them.
			using (new HuxleyTransactionScope((ISAPIConnection)CompanyFile.Connection))
			{
				using (IUnitOfWork uow = this.CompanyFile.GetNewUnitOfWork(false))
				{
					var newJournals = GetTransactionsToBeCreatedForEvent(accountingEvent);
					LifeCycleVisitorList.OnPreviewJournal(uow, accountingEvent, newJournals.Cast<IJournalTransaction>().ToList());
					return newJournals;
				}
			}
		}

		protected void InsertJournals(TIEvent item, IDataSession ds, List<ISAPIJournalTransaction> journalTransactions, List<ISAPIJournalTransaction> deletedTransactions)
		{
			foreach (var transaction in journalTransactions)
			{
				this.InsertJournalTransaction(ds, item, transaction, deletedTransactions);
			}
		}

		/// <summary>
		/// Returns an empty list when CreateJournalTransaction yields null, and a one-element list
		/// otherwise.
		/// </summary>
		protected List<ISAPIJournalTransaction> GetTransactionsToBeCreatedForEvent(TIEvent item)
		{
			List<ISAPIJournalTransaction> journalTransactionList = new List<ISAPIJournalTransaction>();
			ISAPIJournalTransaction journalTransaction = this.CreateJournalTransaction(item);

			if (journalTransaction != null)
			{
				journalTransactionList.Add(journalTransaction);
			}

			return journalTransactionList;
		}

		protected void InsertJournalTransaction(IDataSession dataSession, TIEvent accountingEvent, ISAPIJournalTransaction journalTransaction, List<ISAPIJournalTransaction> deletedTransactions)
		{
			// An event that is not yet saved has no usable Id, so the journal is linked to the
			// event object itself. A saved event is linked by its Id.
			if (accountingEvent.Id.IsNew())
			{
				journalTransaction.BusinessEvent = accountingEvent;
			}
			else
			{
				journalTransaction.BusinessEventID = accountingEvent.Id;
			}

			this.JournalServiceInstance.InsertTransaction(dataSession, journalTransaction, true, deletedTransactions, false);
		}

		protected void DeleteJournals(IDataSession ds, IEnumerable<IJournalTransaction> transList, bool isSystemDelete)
		{
			foreach (IJournalTransaction transaction in transList)
			{
				this.JournalServiceInstance.DeleteTransaction(ds, transaction, isSystemDelete);
			}
		}

		private List<IJournalTransaction> GetJournalsToDeleteForEvent(IDataSession ds, TIEvent eventToDelete)
		{
			return new List<IJournalTransaction>(
				this.JournalServiceInstance.GetTransactionsByEvent(ds, eventToDelete.Id));
		}

		public override TIEvent GetReversal(TIEvent originalEvent)
		{
			// Both casts must hold at runtime: originalEvent must be a TINTEvent, and the
			// duplicate must implement IBaseInventoryBasedEvent.
			TIEvent item = (TIEvent) Repository.GetDuplicateItem((TINTEvent) originalEvent);

			((IBaseInventoryBasedEvent) item).Reverse();

			return item;
		}
	}
}
