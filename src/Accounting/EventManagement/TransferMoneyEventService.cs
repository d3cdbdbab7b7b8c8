/*
 * Service for transfer-money events, registered for the AR product in the ANZ region and exposed
 * as the ITransferMoneyEventService endpoint. It turns an event into a banking journal transaction
 * with two lines that move the amount between the From and To accounts. It builds reversals by
 * duplicating and reversing an event, assigns event ids from the SpendReceiveMoney sequence, and
 * clears category references. Overloads without a session open their own summary session and
 * delegate to the session-taking overrides. Job and tax-code queries always report nothing, and
 * financial editability and deletability are always established as true.
 */
using System;
using System.Collections.Generic;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Services.Accounting;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.BusinessLayer.Framework.EntityServices.SAPIComposites;
using VALNEVIK.Huxley.Common.CoreUtils;
using VALNEVIK.Huxley.Services.Accounting.Core;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.API.Events;
using VALNEVIK.Huxley.Services.API.Journal;
using VALNEVIK.Huxley.Services.API.Validation.ServiceStateValidators;
using VALNEVIK.Huxley.API.Services.EventTemplates;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.API.Services.RecurringTransaction;
using VALNEVIK.Huxley.API.SourceJournalTransactions;
using VALNEVIK.Huxley.API.Utilities;
using VALNEVIK.Huxley.BusinessLayer.API;
using VALNEVIK.Huxley.BusinessLayer.API.EntityServices;
using VALNEVIK.Huxley.BusinessLayer.Framework.EntityServices;
using VALNEVIK.Huxley.DataAccessLayer.Data;
using VALNEVIK.Huxley.IAPI.Validation;
using VALNEVIK.Huxley.Services.API.EntityServices.RecurringTransaction;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.Sales;
using VALNEVIK.Huxley.ServiceModel;
using ServiceBase = VALNEVIK.Huxley.BusinessLayer.Framework.Core.ServiceBase;

namespace VALNEVIK.Huxley.Services.Accounting.EventManagement
{
	[RegisterProfiledType(typeof(ITransferMoneyEventService), ProductCode.AR, ComplianceRegion.ANZ)]
	[EndpointContract(typeof(ITransferMoneyEventService))]
	public class TransferMoneyEventService : EventManagementServiceBase<ITransferMoneyEvent, ISAPITransferMoneyEvent>, ISAPITransferMoneyEventService
	{
		public TransferMoneyEventService(ICompanyFile cf) : base(cf) { }

		protected override ISAPIJournalTransaction CreateJournalTransaction(ITransferMoneyEvent accountingEvent) {
			// Both account ids must be set because they are cast to int below; a null event or a
			// null account gives ArgumentException.
			if (accountingEvent == null)
				throw new ArgumentException("accountingEvent cannot be null");
			if (accountingEvent.ToAccountId == null || accountingEvent.FromAccountId == null)
				throw new ArgumentException("To and From Accounts may not be null");
			var trans = (ISAPIJournalTransaction)JournalServiceInstance.GetNewJournalTransaction(SourceJournalType.Banking, accountingEvent.DateOccurred);
			trans.Description = accountingEvent.Memo;
			trans.EventIdentifier = accountingEvent.EventId;

			// The two lines take the same amount and differ only in account and in the final flag,
			// which is true for the From account and false for the To account.
			var fromLine = JournalServiceInstance.GetNewNormalizedJournalLine((int)accountingEvent.FromAccountId,
			                                                                  accountingEvent.Amount, 0, true);
			var toLine = JournalServiceInstance.GetNewNormalizedJournalLine((int)accountingEvent.ToAccountId,
			                                                                accountingEvent.Amount, 0, false);

			trans.JournalLines.Add(fromLine);
			trans.JournalLines.Add(toLine);
			return trans;
		}

		public override ITransferMoneyEvent GetReversal(ITransferMoneyEvent originalEvent) {
			// The duplicate is reversed and its EventId cleared, so if it is inserted,
			// OnBeforeInsertValidation assigns it a new id.
			var newInstance = Repository.GetDuplicateItem((ISAPITransferMoneyEvent)originalEvent);
			newInstance.Reverse();
			newInstance.EventId = null;
			newInstance.IsDeposited = false; // Flipping it from the original is causing it to break since it does not generate a new flag
			return newInstance;
		}

		public override bool HasEventsReferenceJobId(IDataSession ds, int jobId) {
			return false;
		}

		public bool HasEventsReferenceCategoryId(int categoryId) {
			// Opens its own summary session and disposes it after the count query.
			using (var dataSession = CompanyFile.GetSummaryDataSession(true)) {
				return HasEventsReferenceCategoryId(dataSession, categoryId);
			}
		}

		public override bool HasEventsReferenceCategoryId(IDataSession ds, int categoryId) {
			// True when at least one transfer uses the category.
			return TransferMoneyEventRepository.ItemCountReferencedByCategory((IUnitOfWork)ds, categoryId) > 0;
		}

		public void RemoveCategoryReferencedByEvents(int categoryId) {
			using (var dataSession = CompanyFile.GetSummaryDataSession(false)) {
				// Changes are submitted once, after every referencing transfer has been updated in
				// this session.
				RemoveCategoryReferencedByEvents(dataSession, categoryId);
				((ISubmittableContext)dataSession).SubmitChanges();
			}
		}

		/// <summary>
		/// Updates only within the caller's session and leaves submitting to the caller.
		/// </summary>
		public override void RemoveCategoryReferencedByEvents(IDataSession ds, int categoryId) {
			var transfers = TransferMoneyEventRepository.GetItemsByCategoryId((IUnitOfWork)ds, categoryId);

			foreach (var transfer in transfers) {
				transfer.CategoryId = null;
				TransferMoneyEventRepository.Update((IUnitOfWork)ds, transfer);
			}
		}

		/// <summary>
		/// Casts the base Repository; this only works if the repository implements
		/// ITransferMoneyEventRepository.
		/// </summary>
		private ITransferMoneyEventRepository TransferMoneyEventRepository {
			get { return ((ITransferMoneyEventRepository)Repository); }
		}

		public override IEnumerable<IBusinessEventBase> GetEventByTaxCodeId(IDataSession ds, int taxCodeId) {
			return new List<IBusinessEventBase>();
		}

		public override bool IsFinanciallyEditable(ITransferMoneyEvent evt) {
			// Both checks read flags stored on the event itself rather than the Establish methods
			// below, which always return true.
			return ((ISAPITransferMoneyEvent)evt).IsFinanciallyEditable;
		}
		public override bool IsFinanciallyDeletable(ITransferMoneyEvent evt) {
			return ((ISAPITransferMoneyEvent)evt).IsFinanciallyDeletable;
		}

		public string GetNextEventId() {
			using (IUnitOfWork ds = CompanyFile.GetNewUnitOfWork(false)) {
				// Uses GetNextFormattedValue on the same SpendReceiveMoney sequence that
				// AutoGenerateEventId advances with IncrementAndReturnFormattedValue.
				return CompanyFile.Application.CreateService<ISAPIIdentifierSequenceService>(CompanyFile).GetNextFormattedValue(ds, IdentifierSequenceEventType.SpendReceiveMoney);
			}
		}

		public override bool EstablishIsFinanciallyEditable(IDataSession ds, ITransferMoneyEvent evt, bool? isIncludedInBankDeposit) {
			return true;
		}

		public override bool EstablishIsFinanciallyDeletable(IDataSession ds, ITransferMoneyEvent evt) {
			return true;
		}

		public override void RemoveJobReferencedByEvents(IDataSession ds, int jobId) {
		}

		protected override void OnBeforeInsertValidation(IDataSession ds, ITransferMoneyEvent item) {
			// Only a null or empty id is replaced; an id supplied by the caller is kept.
			if (string.IsNullOrEmpty(item.EventId)) {
				item.EventId = AutoGenerateEventId();
			}
		}

		protected override void OnInsertEvent(IDataSession ds, ITransferMoneyEvent eventToInsert) {
			// Base insertion runs first, and template handling follows only for events created
			// from a template.
			base.OnInsertEvent(ds, eventToInsert);

			if (eventToInsert.SourceTemplateId != null) {
				var transferMoneyTemplateService = (ISAPITransferMoneyTemplateService)Application.CreateService<ITransferMoneyTemplateService>(CompanyFile);
				// Saves the event back to its source template, then moves every recurring schedule
				// that uses the template to the event's DateOccurred.
				transferMoneyTemplateService.Save2Template(ds, (ISAPITransferMoneyEvent)eventToInsert);

				var recurringSchedules = ((ISAPICreateTransferMoneyFromTemplateActionService)Application.CreateService<ICreateTransferMoneyFromTemplateActionService>(CompanyFile))
					.GetSchedulesByTemplateId(ds, eventToInsert.SourceTemplateId.Value);
				((ISAPIPeriodicScheduleService)Application.CreateService<IPeriodicScheduleService>(CompanyFile)).Reschedule(ds, recurringSchedules, eventToInsert.DateOccurred);
			}
		}

		/// <summary>
		/// Advances the SpendReceiveMoney sequence each time it is called, and is called only from
		/// OnBeforeInsertValidation.
		/// </summary>
		private string AutoGenerateEventId() {
			return
				CompanyFile.Application
				           .CreateService<ISAPIIdentifierSequenceService>(CompanyFile)
				           .IncrementAndReturnFormattedValue(IdentifierSequenceEventType.SpendReceiveMoney);
		}
	}
}
