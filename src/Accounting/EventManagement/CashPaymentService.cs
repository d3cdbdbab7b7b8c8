/*
 * Manages cash payment (spend money) events on top of a shared transfer-event base class that
 * calls the protected hooks here around validation, insert, update and delete. Before validation,
 * an event without an ID gets one from one of three sequences, picked by its lines and reversal
 * link. Before saving, rounding remainders are spread over the lines; after saving, contact logs
 * are written and the source events behind electronic payment lines are flagged. Tax helpers build
 * line tax transactions as tax-exclusive or tax-inclusive and then re-fit the taxes of every later
 * line. A few batch methods open their own data sessions to update cheque numbers, document
 * actions and expense reimbursement.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Services.Accounting;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.API.Services.EventTemplates;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.API.Services.PayrollAU;
using VALNEVIK.Huxley.API.Services.RecurringTransaction;
using VALNEVIK.Huxley.BusinessLayer;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.BusinessLayer.API;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Entities.PayrollAU;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.BusinessLayer.Framework.Utilities;
using VALNEVIK.Huxley.BusinessLayer.Queries.BusinessEvent;
using VALNEVIK.Huxley.BusinessLayer.Utilities;
using VALNEVIK.Huxley.DataAccessLayer.Data;
using VALNEVIK.Huxley.ServiceModel;
using VALNEVIK.Huxley.Services.API;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.API.EntityServices.RecurringTransaction;
using VALNEVIK.Huxley.Services.API.Events;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;
using VALNEVIK.Huxley.Services.API.PayrollAU.Services;
using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.Services.Validation;
using VALNEVIK.Huxley.Utilities;
using VALNEVIK.Huxley.Utilities.Reflection;
using VALNEVIK.Huxley.VersionIndependent.Utilities.Logging;
using TaxTransactionExtension = VALNEVIK.Huxley.Services.Accounting.Core.TaxTransactionExtensions;
using VALNEVIK.Huxley.Services.API.Queries.BusinessEvent;

namespace VALNEVIK.Huxley.Services.Accounting.EventManagement
{
    /// <summary>
    /// The attributes register this class as the ICashPaymentService implementation for the
    /// enterprise product in every compliance region, and tie it to the internal cash payment
    /// endpoint contract.
    /// </summary>
    [RegisterProfiledType(typeof(ICashPaymentService), ProductCode.Enterprise, ComplianceRegion.All)]
    [EndpointContract(typeof(IIntCashPaymentEventService))]
    public class CashPaymentService : BaseTransferEventManagementService<ICashPaymentEvent, ISAPICashPaymentEvent>,
                                      ISAPICashPaymentEventService, ICashPaymentServiceLocalTax
    {
        #region Public Service Members

        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Property names are read from lambda expressions rather than typed as literals, so a
        /// renamed property still matches. PerformUpdateValidation passes these names as its
        /// non-financial and financial field lists.
        /// </summary>
        private static readonly string CashPayEventDeliveryMethodPropName = ObjectDescriber.GetName<ICashPaymentEvent, DocumentAction>(b => b.DocumentActionIntended);
        private static readonly string CashPayEventChequeAlreadyPrintedPropName = ObjectDescriber.GetName<ICashPaymentEvent, bool>(b => b.ChequeAlreadyPrinted);
        private static readonly string CashPayEventMemoPropName = ObjectDescriber.GetName<ICashPaymentEvent, string>(b => b.Memo);
        private static readonly string CashPayEventAmountPropName = ObjectDescriber.GetName<ICashPaymentEvent, IAmount>(b => b.Amount);
        private static readonly string CashPayEventAllocatedAmountPropName = ObjectDescriber.GetName<ICashPaymentEvent, IAmount>(b => b.AllocatedAmount);
        // ctor
        public CashPaymentService(ICompanyFile companyFile) : base(companyFile)
        {
        }

        /// <summary>
        /// Each GetNew*Line method checks access with Authorize before the repository creates an
        /// empty line of its kind. The line is not attached to any event; the caller adds it to the
        /// event's Lines.
        /// </summary>
        public ICashPaymentEventLine GetNewLine()
        {
            Authorize();
            return CashPaymentEventRepository.GetNewLine();
        }

        public ICashPaymentEventFinanceChargeLine GetNewFinanceChargeLine()
        {
            Authorize();
            return CashPaymentEventRepository.GetNewFinanceChargeLine();
        }

        public ICashPaymentEventElectronicPaymentFromCashPaymentLine GetNewElectronicPaymentFromCashPaymentLine()
        {
            Authorize();
            return CashPaymentEventRepository.GetNewElectronicPaymentFromCashPaymentLine();
        }

        public ICashPaymentEventElectronicPaymentFromPayBillLine GetNewElectronicPaymentFromPayBillLine()
        {
            Authorize();
            return CashPaymentEventRepository.GetNewElectronicPaymentFromPayBillLine();
        }

        public ICashPaymentEventElectronicPaymentFromEmployeePaymentLine GetNewElectronicPaymentFromEmployeePaymentLine()
        {
            Authorize();
            return CashPaymentEventRepository.GetNewElectronicPaymentFromEmployeePaymentLine();
        }

        public ICashPaymentEventElectronicPaymentFromPayLiabilityLine GetNewElectronicPaymentFromPayLiabilityLine()
        {
            Authorize();
            return CashPaymentEventRepository.GetNewElectronicPaymentFromPayLiabilityLine();
        }

        public ICashPaymentEventAdjustmentLine GetNewAdjustmentLine()
        {
            Authorize();
            return CashPaymentEventRepository.GetNewAdjustmentLine();
        }

        /// <summary>
        /// Reads the next formatted cheque ID for one bank account through GetNextFormattedValue
        /// inside a short-lived unit of work. OnBeforeInsertValidation and OnBeforeUpdateValidation
        /// take the ID they assign through IncrementAndReturnFormattedValue instead.
        /// </summary>
        public string GetNextEventId(int accountId)
        {
            using (var unitOfWork = CompanyFile.GetNewUnitOfWork(true))
            {
                return CompanyFile.Application.CreateService<ISAPIAccountIdentifierSequenceService>(CompanyFile).GetNextFormattedValue(unitOfWork, accountId);
            }
        }

        /// <summary>
        /// Electronic payment IDs come from the company-wide CashPaymentEFT sequence, not from a
        /// per-account sequence, which keeps them apart from cheque numbers.
        /// </summary>
        public string GetNextElectronicPaymentEventId()
        {
            return GetSequenceNumber(IdentifierSequenceEventType.CashPaymentEFT);
        }

        public string GetNextReversalEventId()
        {
            return GetSequenceNumber(IdentifierSequenceEventType.CashPaymentReversal);
        }

        /// <summary>
        /// Shared by the EFT and reversal getters. It opens and disposes its own unit of work, so
        /// it can be called without a session.
        /// </summary>
        private string GetSequenceNumber(IdentifierSequenceEventType eventType)
        {
            using (var unitOfWork = CompanyFile.GetNewUnitOfWork(true))
            {
                var identifierService = CompanyFile.Application.CreateService<ISAPIIdentifierSequenceService>(CompanyFile);
                return identifierService.GetNextFormattedValue(unitOfWork, eventType);
            }
        }

        /// <summary>
        /// Starts from the base validation results, which must be an IList because of the cast. The
        /// delivery method, already-printed flag and memo are passed as non-financial fields, and
        /// amount and allocated amount as financial fields.
        /// CheckAndVerifyNonFinancialFieldValidations decides the final results from these lists
        /// and the event's verifiable-property state.
        /// </summary>
        protected override IEnumerable<IValidationResult> PerformUpdateValidation(IDataSession ds, ICashPaymentEvent itemToUpdate)
        {
            var results = (IList<IValidationResult>)base.PerformUpdateValidation(ds, itemToUpdate);
            var validateFields = new List<string>
            {
                CashPayEventDeliveryMethodPropName,
                CashPayEventChequeAlreadyPrintedPropName,
                CashPayEventMemoPropName
            };
            var validateFinancialFields = new List<string>
            {
                CashPayEventAmountPropName,
                CashPayEventAllocatedAmountPropName
            };

            return CheckAndVerifyNonFinancialFieldValidations(results, validateFields, validateFinancialFields, (IVerifiableProperty)itemToUpdate);
        }

        /// <summary>
        /// The branch order sets which sequence supplies a missing EventId. Any electronic payment
        /// line takes the EFT sequence, even on a reversal. Otherwise a reversal link takes the
        /// reversal sequence. Everything else takes the per-account sequence, which needs AccountId
        /// to have a value here. An existing EventId is never replaced.
        /// </summary>
        protected override void OnBeforeUpdateValidation(IDataSession ds, ICashPaymentEvent item)
        {
            var identifierService = CompanyFile.Application.CreateService<ISAPIIdentifierSequenceService>(CompanyFile);
            if (item.Lines.OfType<ICashPaymentEventElectronicPaymentLine>().Any())
            {
                // This is an electronic payment
                if (string.IsNullOrEmpty(item.EventId))
                {
                    item.EventId = identifierService.IncrementAndReturnFormattedValue(ds, IdentifierSequenceEventType.CashPaymentEFT);
                }
            }
            else if (item.ReversedCashPaymentEventId.HasValue)
            {
                if (string.IsNullOrEmpty(item.EventId))
                {
                    item.EventId = identifierService.IncrementAndReturnFormattedValue(ds, IdentifierSequenceEventType.CashPaymentReversal);
                }
            }
            else
            {
                var accountIdentifierSequenceService = CompanyFile.Application.CreateService<ISAPIAccountIdentifierSequenceService>(CompanyFile);
                if (!string.IsNullOrEmpty(item.EventId))
                {
                    // do nothing.
                    return;
                }
                // An empty string from the account sequence leaves EventId unset, so no blank ID
                // is written.
                var eventId = accountIdentifierSequenceService.IncrementAndReturnFormattedValue(ds, item.AccountId.Value);
                if (eventId != string.Empty)
                {
                    item.EventId = eventId;
                }
            }
        }

        /// <summary>
        /// Picks the sequence in the same order as OnBeforeUpdateValidation. The account branch
        /// runs only when AccountId has a value, and it also handles IDs typed in by the user.
        /// </summary>
        protected override void OnBeforeInsertValidation(IDataSession ds, ICashPaymentEvent item)
        {
            var identifierService = CompanyFile.Application.CreateService<ISAPIIdentifierSequenceService>(CompanyFile);

            if (item.Lines.OfType<ICashPaymentEventElectronicPaymentLine>().Any())
            {
                // This is an electronic payment
                if (string.IsNullOrEmpty(item.EventId))
                {
                    item.EventId = identifierService.IncrementAndReturnFormattedValue(ds, IdentifierSequenceEventType.CashPaymentEFT);
                }
            }
            else if (item.ReversedCashPaymentEventId.HasValue)
            {
                if (string.IsNullOrEmpty(item.EventId))
                {
                    item.EventId = identifierService.IncrementAndReturnFormattedValue(ds, IdentifierSequenceEventType.CashPaymentReversal);
                }
            }
            else if (item.AccountId != null)
            {
                var accountIdentifierSequenceService = CompanyFile.Application.CreateService<ISAPIAccountIdentifierSequenceService>(CompanyFile);
                if (string.IsNullOrEmpty(item.EventId))
                {
                    var eventId = accountIdentifierSequenceService.IncrementAndReturnFormattedValue(ds, item.AccountId.Value);
                    if (eventId != string.Empty)
                    {
                        item.EventId = eventId;
                    }
                }
                else
                {
                    int value;
                    // A numeric ID typed in by the user moves the account sequence to that number,
                    // so the next generated cheque follows it. For example, EventId "105" sets the
                    // sequence to 105, while "CHQ-1" fails TryParse and leaves the sequence as it
                    // is.
                    if (int.TryParse(item.EventId, out value))
                    {
                        accountIdentifierSequenceService.SetSequenceValue(ds, item.AccountId.Value, value);
                    }
                }
            }
        }

        /// <summary>
        /// A non-reversal is cloned before its remainders are spread, so previewing never changes
        /// the caller's lines. A reversal is previewed as it stands, without cloning or
        /// redistribution.
        /// </summary>
        public override IEnumerable<IJournalTransaction> PreviewEvent(ICashPaymentEvent item)
        {
            var clonedItem = item;
            if (!item.IsReversal)
            {
                clonedItem = ((ISAPICashPaymentEvent)item).Clone();
                DistributeRemainderHelper.DistributeRemainders(clonedItem.Lines.OfType<CashPaymentEventLineBase>(), clonedItem);
            }
            return base.PreviewEvent(clonedItem);
        }

        protected override IEnumerable<IJournalTransaction> PreviewJournal(ICashPaymentEvent cashPaymentEvent)
        {
            return new List<IJournalTransaction> { CreateJournalTransaction(cashPaymentEvent) };
        }

        /// <summary>
        /// Builds the journal from only the lines that are IFinanceLine, under the CashPayments
        /// source journal. It copies the event's 13th-period flag so that the posting lands in the
        /// period the event chose.
        /// </summary>
        protected override ISAPIJournalTransaction CreateJournalTransaction(ICashPaymentEvent cashPaymentEvent)
        {
            var journal = CreateJournalTransaction(cashPaymentEvent, SourceJournalType.CashPayments,
                cashPaymentEvent.Lines.OfType<IFinanceLine>(), true);
            journal.Is13Period = cashPaymentEvent.DateOccurredIs13Period;
            return journal;
        }

        /// <summary>
        /// Runs the base logic first and then overwrites UnitCount for cash payment lines with the
        /// line's own unit count. Other line types keep whatever the base set.
        /// </summary>
        protected override void SetUnitCountInJournalLine(IJournalLine journalLine, IFinanceLine financeLine)
        {
            base.SetUnitCountInJournalLine(journalLine, financeLine);
            var line = financeLine as ISAPICashPaymentEventLine;
            if (line != null)
            {
                journalLine.UnitCount = line.UnitCount;
            }
        }

        #endregion

        #region Private Service Members

        /// <summary>
        /// Each read asks the repository factory again and casts the result. Nothing is cached in a
        /// field, so every use gets what the factory returns at that moment.
        /// </summary>
        private ICashPaymentEventRepository CashPaymentEventRepository
        {
            get { return (ICashPaymentEventRepository)CompanyFile.RepositoryFactory.GetRepository<ISAPICashPaymentEvent>(); }
        }

        private ICashReceiptEventRepository CashReceiptEventRepository
        {
            get { return (ICashReceiptEventRepository)CompanyFile.RepositoryFactory.GetRepository<ISAPICashReceiptEvent>(); }
        }

        private ISAPIPayBillEventService PayBillEventService
        {
            get
            {
                return (ISAPIPayBillEventService)CompanyFile.Application.CreateService<IPayBillEventService>(CompanyFile);
            }
        }

        /// <summary>
        /// The reversal starts as a repository duplicate of the original with Reverse applied, and
        /// is linked back through ReversedCashPaymentEventId. Clearing the processed and deposited
        /// flags lets the new reversal be edited and deposited, because
        /// EstablishIsFinanciallyEditable and EstablishIsFinanciallyDeletable check those flags.
        /// </summary>
        public override ICashPaymentEvent GetReversal(ICashPaymentEvent originalEvent)
        {
            var reversal = CashPaymentEventRepository.GetDuplicateItem((ISAPICashPaymentEvent)originalEvent);
            reversal.Reverse();
            reversal.ReversedCashPaymentEventId = originalEvent.Id;
            reversal.IsElectronicallyProcessed = false;
            reversal.IsDeposited = false;

            return reversal;
        }

        /// <summary>
        /// Order matters here. Remainders are spread and the source option is settled before the
        /// base insert, so the stored lines and the source option include them. Contact logs,
        /// electronic-processing flags and template rescheduling run afterwards in the same data
        /// session. A reversal skips redistribution, and it passes false so that its linked source
        /// events are marked as no longer electronically processed.
        /// </summary>
        protected override void OnInsertEvent(IDataSession ds, ICashPaymentEvent eventToInsert)
        {
            if (!eventToInsert.IsReversal)
            {
                // Take over any rounding error
                DistributeRemainderHelper.DistributeRemainders(eventToInsert.Lines.OfType<CashPaymentEventLineBase>(), eventToInsert);
            }
            // A null source becomes TransactionSourceOption.None, and every other value is kept.
            if (eventToInsert.CashPaymentEventSource == null || eventToInsert.CashPaymentEventSource == TransactionSourceOption.None)
            {
                eventToInsert.CashPaymentEventSource = TransactionSourceOption.None;
            }
            base.OnInsertEvent(ds, eventToInsert);
            AddContactLogForEveryCheque(ds, eventToInsert);
            UpdateRelatedElectronicallyProcessedEvents(ds, eventToInsert, !eventToInsert.IsReversal, false);
            // An event created from a template writes its values back to that template. It then
            // reschedules every periodic schedule of the template from the event's DateOccurred.
            if (eventToInsert.SourceTemplateId.HasValue)
            {
                var templateService = Application.CreateService<ICashPaymentEventTemplateService>(CompanyFile);
                ((ISAPICashPaymentEventTemplateService)templateService).Save2Template(ds, (ISAPICashPaymentEvent)eventToInsert);
                var createService = Application.CreateService<ICreateCashPaymentEventFromTemplateActionService>(CompanyFile);
                var schedulesByTemplateId =
                    ((ISAPICreateCashPaymentEventFromTemplateActionService) createService)
                        .GetSchedulesByTemplateId(ds, eventToInsert.SourceTemplateId.Value);
                var periodicScheduleService = Application.CreateService<IPeriodicScheduleService>(CompanyFile);
                ((ISAPIPeriodicScheduleService)periodicScheduleService).Reschedule(ds, schedulesByTemplateId,
                                                                                  eventToInsert.DateOccurred);
            }

        }

        /// <summary>
        /// Unlike insert, update spreads remainders on every event, reversals included. It also
        /// does not touch the electronic-processing flags of linked source events.
        /// </summary>
        protected override void OnUpdateEvent(IDataSession ds, ICashPaymentEvent eventToUpdate)
        {
            // Take over any rounding error
            DistributeRemainderHelper.DistributeRemainders(eventToUpdate.Lines.OfType<CashPaymentEventLineBase>(), eventToUpdate);
            base.OnUpdateEvent(ds, eventToUpdate);
            AddContactLogForEveryCheque(ds, eventToUpdate);
        }

        /// <summary>
        /// Runs after both insert and update, so each save of an event with a card adds one more
        /// contact log entry when the preference allows it. Events without a CardId produce no log.
        /// </summary>
        private void AddContactLogForEveryCheque(IDataSession ds, ICashPaymentEvent cashPaymentEvent)
        {
            // If not a spend money event, return
            if (!cashPaymentEvent.CardId.HasValue)
            {
                return;
            }

            var preferenceService = CompanyFile.Application.CreateService<ICompanyPreferencesService>(CompanyFile);
            var prefs = (IIntCompanyPreferences)preferenceService.GetPreferences();
            // If company prefs is not to auto log cheque, return
            if (prefs.AutoLogForCheques == false)
            {
                return;
            }

            var contactLogService = CompanyFile.Application.CreateService<ISAPIContactLogService>(CompanyFile);

            var contactLog = contactLogService.GetNewItem(ds, cashPaymentEvent.CardId.Value);
            contactLog.ContactDate = cashPaymentEvent.DateOccurred;
            // The logged amount includes tax. For example, Amount 100 with EffectiveTaxAmount 10
            // gives 110, formatted with the current culture's currency format, so the note reads
            // like "Paid $110.00; ID No. 42" under a US-dollar culture.
            decimal paymentAmount = cashPaymentEvent.Amount.Value + cashPaymentEvent.EffectiveTaxAmount.Value;
            var formattedPaymentAmount = paymentAmount.ToString("C");

            contactLog.Notes = "Paid " + formattedPaymentAmount + "; ID No. " + cashPaymentEvent.EventId;
            // No need for additional validation
            contactLogService.InsertItem(ds, contactLog, true);
        }

        /// <summary>
        /// After the base delete, the linked source events are marked as not electronically
        /// processed and any reversal that points at this event is unlinked. The EFT or reversal
        /// sequence is then stepped back when this event holds the last number issued. The
        /// per-account cheque sequence is not stepped back.
        /// </summary>
        protected override void OnDeleteEvent(IDataSession ds, ICashPaymentEvent eventToDelete)
        {
            base.OnDeleteEvent(ds, eventToDelete);
            UpdateRelatedElectronicallyProcessedEvents(ds, eventToDelete, false, false);
            RemoveReversalReferenceToEvent(ds, eventToDelete);

            var identifierSequenceService = CompanyFile.Application.CreateService<ISAPIIdentifierSequenceService>(CompanyFile);

            if (eventToDelete.Lines.OfType<ICashPaymentEventElectronicPaymentLine>().Any())
            {
                // We have to revert the CashPaymentEFT sequence number if eventToDelete is the last one just created.
                identifierSequenceService.SetSequenceValueIfEqualsLastNumber(ds, IdentifierSequenceEventType.CashPaymentEFT,
                                                                             eventToDelete.EventId);
            }
            else if (eventToDelete.ReversedCashPaymentEventId.HasValue)
            {
                // We have to revert the CashPaymentReversal sequence number if eventToDelete is the last one just created.
                identifierSequenceService.SetSequenceValueIfEqualsLastNumber(ds, IdentifierSequenceEventType.CashPaymentReversal,
                                                                             eventToDelete.EventId);
            }
        }

        private void RemoveReversalReferenceToEvent(IDataSession ds, ICashPaymentEvent eventToDelete)
        {
            CashPaymentEventRepository.RemoveReversalReferenceToEvent((IUnitOfWork)ds, eventToDelete.Id);
        }

        /// <summary>
        /// True when at least one cash payment event has a line with this job, going by the
        /// repository count.
        /// </summary>
        public override bool HasEventsReferenceJobId(IDataSession ds, int jobId)
        {
            return CashPaymentEventRepository.GetCashPaymentByJobIdCount((IUnitOfWork)ds, jobId) > 0;
        }

        /// <summary>
        /// Clears the job only from lines that carry it and leaves other lines alone. Each event is
        /// saved with UpdateItemWithNoValidation, so the change cannot be blocked by validation
        /// rules.
        /// </summary>
        public override void RemoveJobReferencedByEvents(IDataSession ds, int jobId)
        {
            var events = CashPaymentEventRepository.GetCashPaymentByJobId((IUnitOfWork)ds, jobId);
            foreach (var evt in events)
            {
                foreach (var cashPaymentEventLine in evt.Lines.Where(l => l.JobId == jobId))
                {
                    cashPaymentEventLine.JobId = null;
                }
                UpdateItemWithNoValidation(ds, evt);
            }
        }

        /// <summary>
        /// Runs a count query with the category criterion and does not load the events.
        /// RemoveCategoryReferencedByEvents uses the same criterion to load them.
        /// </summary>
        public override bool HasEventsReferenceCategoryId(IDataSession ds, int categoryId)
        {
            var spendMoneyQuery = new CashPaymentEventQuery()
            {
                new CashPaymentCategoryIdCriterion(categoryId)
            };

            return (((ICashPaymentEventRepository)Repository).GetItemCount((IUnitOfWork)ds, spendMoneyQuery) > 0);
        }

        private IEnumerable<ISAPICashPaymentEvent> GetEventsReferenceCategoryId(IDataSession ds, int categoryId)
        {
            var spendMoneyQuery = new CashPaymentEventQuery
            {
                new CashPaymentCategoryIdCriterion(categoryId)
            };

            return ((ICashPaymentEventRepository)Repository).GetItems((IUnitOfWork)ds, spendMoneyQuery);
        }

        /// <summary>
        /// Clears the category at event level, not per line, and saves each event without
        /// validation.
        /// </summary>
        public override void RemoveCategoryReferencedByEvents(IDataSession ds, int categoryId)
        {
            var events = GetEventsReferenceCategoryId(ds, categoryId);
            foreach (var evt in events)
            {
                evt.CategoryId = null;

                UpdateItemWithNoValidation(ds, evt);
            }
        }
        public override IEnumerable<IBusinessEventBase> GetEventByTaxCodeId(IDataSession ds, int taxCodeId)
        {
            return CashPaymentEventRepository.GetCashPaymentByTaxCodeId((IUnitOfWork)ds, taxCodeId);
        }

        /// <summary>
        /// This overload uses the caller's session, cast to IUnitOfWork. The overload without a
        /// session opens and disposes a summary data session of its own.
        /// </summary>
        public bool IsDuplicateChequeExists(IDataSession ds, IBaseTransferEvent eventToValidate)
        {
            return ((ICashPaymentEventRepository)Repository).IsDuplicateChequeExists((IUnitOfWork)ds, (ISAPIBaseTransferEvent)eventToValidate);
        }

        public IEnumerable<ISAPICashPaymentEvent> GetCashPaymentEventsByPayRefundIds(IDataSession dataSession, IEnumerable<int> payRefundIds)
        {
            return CashPaymentEventRepository.GetCashPaymentsByPayRefundIds((IUnitOfWork)dataSession, payRefundIds);
        }

        public bool IsDuplicateChequeExists(IBaseTransferEvent eventToValidate)
        {
            using (var dataSession = CompanyFile.GetSummaryDataSession(false))
            {
                return ((ICashPaymentEventRepository)Repository).IsDuplicateChequeExists(dataSession, (ISAPIBaseTransferEvent)eventToValidate);
            }
        }

        /// <summary>
        /// Adds the amount to PaidToDate and then saves through full validation. A negative amount
        /// lowers PaidToDate, and validation can still reject the result.
        /// </summary>
        public void AddAllocationAmount(IDataSession dataSession, int cashPaymentEventId, decimal amount)
        {
            var cashPaymentEvent = (ISAPICashPaymentEvent)GetItemById(dataSession, cashPaymentEventId);
            cashPaymentEvent.PaidToDate.Value += amount;
            ValidateAndUpdateItem(dataSession, cashPaymentEvent);
        }

        /// <summary>
        /// For each electronic payment line, loads the source event the line points at and sets its
        /// IsElectronicallyProcessed flag. It then recomputes whether that event can be financially
        /// edited or deleted. Cash payment and pay bill sources are only changed on the loaded
        /// objects here. Employee payment and pay liability sources are written back with
        /// repository Update. Both callers in this class pass false for isIncludedInBankDeposit, so
        /// the editable check passes its deposit step without a lookup.
        /// </summary>
        private void UpdateRelatedElectronicallyProcessedEvents(IDataSession ds, ICashPaymentEvent evt, bool newIsElectronicallyProcessed, bool? isIncludedInBankDeposit)
        {
            foreach (var line in evt.Lines.OfType<ICashPaymentEventElectronicPaymentLine>())
            {
                int eventId;
                var instance = line as ICashPaymentEventElectronicPaymentFromCashPaymentLine;
                if (instance != null)
                {
                    eventId = instance.CashPaymentEventId;
                    var cashPaymentEvent = (ISAPICashPaymentEvent)GetItemById(ds, eventId);
                    cashPaymentEvent.IsElectronicallyProcessed = newIsElectronicallyProcessed;
                    cashPaymentEvent.IsFinanciallyEditable = EstablishIsFinanciallyEditable(ds, cashPaymentEvent, isIncludedInBankDeposit);
                    cashPaymentEvent.IsFinanciallyDeletable = EstablishIsFinanciallyDeletable(ds, cashPaymentEvent);
                    continue;
                }
                if (line is ICashPaymentEventElectronicPaymentFromPayBillLine)
                {
                    var payBillEventService = (ISAPIPayBillEventService)CompanyFile.Application.CreateService<IPayBillEventService>(CompanyFile);
                    eventId = ((ICashPaymentEventElectronicPaymentFromPayBillLine)line).PayBillEventId;
                    var payBillEvent = (ISAPIPayBillEvent)PayBillEventService.GetItemById(ds, eventId);
                    payBillEvent.IsElectronicallyProcessed = newIsElectronicallyProcessed;
                    payBillEvent.IsFinanciallyEditable = payBillEventService.EstablishIsFinanciallyEditable(ds, payBillEvent, isIncludedInBankDeposit);
                    payBillEvent.IsFinanciallyDeletable = payBillEventService.EstablishIsFinanciallyDeletable(ds, payBillEvent);
                    continue;
                }
                if (line is ICashPaymentEventElectronicPaymentFromEmployeePaymentLine)
                {
                    var employeePaymentEventRepository = (IEmployeePaymentEventRepository)CompanyFile.RepositoryFactory.GetRepository<ISAPIEmployeePaymentEvent>();
                    eventId = ((ICashPaymentEventElectronicPaymentFromEmployeePaymentLine)line).EmployeePaymentEventId;
                    var employeePaymentEvent = (EmployeePaymentEvent)employeePaymentEventRepository.GetItemById((IUnitOfWork)ds, eventId);
                    // In the Australian region, CachedAmount is read before the flags change and
                    // put back on the object after the repository update.
                    var amount = employeePaymentEvent.CachedAmount;
                    employeePaymentEvent.IsElectronicallyProcessed = newIsElectronicallyProcessed;
                    var employeePaymentEventService =
                        (ISAPIEmployeePaymentEventService)CompanyFile.Application.CreateService<IEmployeePaymentEventService>(CompanyFile);
                    employeePaymentEvent.IsFinanciallyEditable = employeePaymentEventService.EstablishIsFinanciallyEditable(ds, employeePaymentEvent, isIncludedInBankDeposit);
                    employeePaymentEvent.IsFinanciallyDeletable = employeePaymentEventService.EstablishIsFinanciallyDeletable(ds, employeePaymentEvent);
                    employeePaymentEventRepository.Update((IUnitOfWork)ds, employeePaymentEvent);

                    if (CompanyFile.ProductProfile.ComplianceRegion == ComplianceRegion.Australia)
                    {
                        employeePaymentEvent.CachedAmount = amount;
                    }

                    continue;
                }
                if (line is ICashPaymentEventElectronicPaymentFromPayLiabilityLine)
                {
                    var payLiabilityEventRepository =
                        (IPayLiabilityEventRepository)CompanyFile.RepositoryFactory.GetRepository<ISAPIPayLiabilityEvent>();
                    eventId = ((ICashPaymentEventElectronicPaymentFromPayLiabilityLine)line).PayLiabilityEventId;
                    var payLiabilityEvent = payLiabilityEventRepository.GetItemById((IUnitOfWork)ds, eventId);
                    payLiabilityEvent.IsElectronicallyProcessed = newIsElectronicallyProcessed;
                    var payLiabilityEventService =
                        (ISAPIPayLiabilityEventService)CompanyFile.Application.CreateService<IPayLiabilityEventService>(CompanyFile);
                    payLiabilityEvent.IsFinanciallyEditable = payLiabilityEventService.EstablishIsFinanciallyEditable(ds, payLiabilityEvent, isIncludedInBankDeposit);
                    payLiabilityEvent.IsFinanciallyDeletable = payLiabilityEventService.EstablishIsFinanciallyDeletable(ds, payLiabilityEvent);
                    payLiabilityEventRepository.Update((IUnitOfWork)ds, payLiabilityEvent);
                }
            }
        }

        /// <summary>
        /// Each check can only turn the result to false. The base rules come first, then electronic
        /// payment events, then events already electronically processed that are not new, then the
        /// bank deposit state.
        /// </summary>
        public override bool EstablishIsFinanciallyEditable(IDataSession ds, ICashPaymentEvent evt, bool? isIncludedInBankDeposit)
        {
            if (!base.EstablishIsFinanciallyEditable(ds, evt, isIncludedInBankDeposit))
            {
                return false;
            }

            if (((ISAPICashPaymentEvent)evt).IsElectronicPayment)
            {
                // Spend money with electronic payment lines can't change any other outer fields
                return false;
            }

            if (!evt.IsNew && evt.IsElectronicallyProcessed != null && evt.IsElectronicallyProcessed.Value)
            {
                return false;
            }

            // When the caller supplies a deposit state, it replaces the repository lookup. A value
            // of true makes the event non-editable, and a value of false lets the check pass.
            if (isIncludedInBankDeposit != null)
            {
                if (isIncludedInBankDeposit.Value)
                {
                    return false;
                }
            }
            else if (CashReceiptEventRepository.IsIncludedInBankDeposit((IUnitOfWork)ds, (ISAPICashPaymentEvent)evt))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// A new event skips every repository lookup after the base check. An existing event is not
        /// deletable while it is inside an electronic payment, is marked electronically processed,
        /// or is included in a bank deposit.
        /// </summary>
        public override bool EstablishIsFinanciallyDeletable(IDataSession ds, ICashPaymentEvent evt)
        {
            if (!base.EstablishIsFinanciallyDeletable(ds, evt))
            {
                return false;
            }
            if (!evt.IsNew && CashPaymentEventRepository.IsIncludedInElectronicPayment((IUnitOfWork)ds, (ISAPICashPaymentEvent)evt))
            {
                return false;
            }
            if (!evt.IsNew && evt.IsElectronicallyProcessed != null && evt.IsElectronicallyProcessed.Value)
            {
                return false;
            }
            if (evt.IsNew || !CashReceiptEventRepository.IsIncludedInBankDeposit((IUnitOfWork)ds, (ISAPICashPaymentEvent)evt))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Finds the LineData entry whose LineId equals the event line index, or -1 if there is
        /// none. CreateLineDataList gives every event line an entry with LineId set to its
        /// position, so the result normally equals lineNo.
        /// </summary>
        private static int FindDataLineInEventLines(List<LineData> lineData, int lineNo)
        {
            return lineData.FindIndex(0, l => l.LineId == lineNo);
        }

        /// <summary>
        /// With a foreign currency, the foreign amount is stored and the local amount is derived as
        /// amount divided by the exchange rate, rounded to local currency, with a missing rate
        /// treated as 1. For example, 110 foreign at a rate of 0.5 gives a local amount of 220.
        /// Without a foreign currency, only the local amount is set.
        /// </summary>
        private static void SetLineAmount(ICashPaymentEvent cashPaymentEvent, ICashPaymentEventLineBase line, decimal amount)
        {
            if (cashPaymentEvent.ForeignCurrencyId.HasValue)
            {
                line.AmountForeign = amount;
                line.Amount.Value = RoundingUtility.RoundLocalCurrency(amount / cashPaymentEvent.CurrencyExchangeRate.GetValueOrDefault(1));
            }
            else
            {
                line.Amount.Value = amount;
            }
        }

        /// <summary>
        /// Sets the line's tax-exclusive tax and returns it without re-fitting the later lines.
        /// Adjustment lines are refused. A null tax code removes the tax transaction. An index out
        /// of range fails inside ElementAt, because CheckSetTaxParameters is not called here.
        /// </summary>
        public ITaxTransaction GetTax(ICashPaymentEvent cashPaymentEvent, int lineIndex, ITaxCode taxCode)
        {
            var line = cashPaymentEvent.Lines.ElementAt(lineIndex);
            if (line is ICashPaymentEventAdjustmentLine)
            {
                throw new HuxleyApplicationException(ExceptionCodes.InvalidMethodUsage, "An adjustment line must use the other SetTax.");
            }
            if (taxCode == null)
            {
                line.TaxTransaction = null;
            }
            else
            {
                var lineData = CreateLineDataList(cashPaymentEvent);
                var findLineInEventLines = FindDataLineInEventLines(lineData, lineIndex);
                var taxTransaction = CreateTaxTransactionForLineTaxExclusive((ISAPICashPaymentEvent)cashPaymentEvent, findLineInEventLines, false, (ISAPITaxCode)taxCode);
                line.TaxTransaction = taxTransaction;
            }

            return line.TaxTransaction;
        }

        /// <summary>
        /// Splits a tax-inclusive amount between line amount and tax, and returns through
        /// newLineAmount the line amount in the event's currency. For an X-inclusive zero code, the
        /// whole amount becomes the line amount before tax is worked out. An adjustment line with a
        /// code gets a tax transaction, but its amount is left unchanged. Otherwise the line gets
        /// the inclusive amount minus the effective tax; for example, 110 with 10 tax leaves 100.
        /// </summary>
        public ITaxTransaction GetTax(ICashPaymentEvent cashPaymentEvent, int lineIndex, ITaxCode taxCode, decimal taxInclusiveAmount, out decimal newLineAmount)
        {
            bool isEventForeignCurrency = cashPaymentEvent.ForeignCurrencyId.HasValue;
            CheckSetTaxParameters(cashPaymentEvent, lineIndex);
            var line = cashPaymentEvent.Lines.ElementAt(lineIndex);

            if ((taxCode != null) && (taxCode.CodeType == TaxCodeType.XInclusiveZero))
            {
                SetLineAmount(cashPaymentEvent, line, taxInclusiveAmount);
                line.TaxTransaction = null;
                GetTax(cashPaymentEvent, lineIndex, taxCode);
            }
            else if (line is ICashPaymentEventAdjustmentLine)
            {
                if (taxCode == null)
                {
                    line.TaxTransaction = null;
                    SetLineAmount(cashPaymentEvent, line, taxInclusiveAmount);
                }
                else
                {
                    var taxService = (ISAPITaxService)Application.CreateService<ITaxServiceLocal>(CompanyFile);
                    line.TaxTransaction = taxService.CreateTaxTransaction(taxCode, cashPaymentEvent.DateOccurred, taxInclusiveAmount, true);
                }
            }
            else if (taxCode == null)
            {
                line.TaxTransaction = null;
                SetLineAmount(cashPaymentEvent, line, taxInclusiveAmount);
            }
            else
            {
                var lineData = CreateLineDataList(cashPaymentEvent);
                int findLineInEventLines = FindDataLineInEventLines(lineData, lineIndex);
                ITaxTransaction taxTransaction = CreateTaxTransactionForLineTaxInclusive(
                    (ISAPICashPaymentEvent)cashPaymentEvent, findLineInEventLines, false, (ISAPITaxCode)taxCode, taxInclusiveAmount);
                line.TaxTransaction = taxTransaction;
                SetLineAmount(cashPaymentEvent, line,
                    taxInclusiveAmount - (isEventForeignCurrency ? taxTransaction.EffectiveTaxAmountForeign : taxTransaction.EffectiveTaxAmount.Value));
            }

            newLineAmount = isEventForeignCurrency ? line.AmountForeign.GetValueOrDefault() : line.Amount.Value;
            return line.TaxTransaction;
        }

        // Returns aggregateEvent to allow chaining to AddCheque
        public ICashPaymentEvent SetTaxLocally(ICashPaymentEvent cashPaymentEvent, int lineIndex, ITaxCode taxCode, IDictionary<int, ITaxCode> taxCodeMetaData)
        {
            return SetTaxLocallyWithReapportion(cashPaymentEvent, lineIndex, taxCode, taxCodeMetaData, true);
        }

        private ICashPaymentEvent SetTaxLocallyWithReapportion(ICashPaymentEvent cashPaymentEvent, int lineIndex, ITaxCode taxCode,
                                                               IDictionary<int, ITaxCode> taxCodeMetaData, bool reapportionTaxes)
        {
            CheckSetTaxParameters(cashPaymentEvent, lineIndex);
            var line = cashPaymentEvent.Lines.ElementAt(lineIndex);
            if (line is ICashPaymentEventAdjustmentLine)
            {
                throw new HuxleyApplicationException(ExceptionCodes.InvalidMethodUsage, "An adjustment line must use the other SetTax.");
            }

            if (taxCode == null)
            {
                line.TaxTransaction = null;
            }
            else
            {
                var lineData = CreateLineDataList(cashPaymentEvent);
                var findLineInEventLines = FindDataLineInEventLines(lineData, lineIndex);
                var taxTransaction = CreateTaxTransactionForLineTaxExclusive((ISAPICashPaymentEvent)cashPaymentEvent, findLineInEventLines, false, (ISAPITaxCode)taxCode);
                line.TaxTransaction = taxTransaction;
            }
            // Any changes after this line item will cause existing tax to go out of sync with the line so reapportion them.
            if (reapportionTaxes && lineIndex + 1 < cashPaymentEvent.Lines.Count)
                ReapportionTaxes(cashPaymentEvent, lineIndex + 1, true, false, taxCodeMetaData);

            return cashPaymentEvent;
        }

        // Returns aggregateEvent to allow chaining to AddCheque
        public ICashPaymentEvent SetTaxLocally(ICashPaymentEvent cashPaymentEvent, int lineIndex, ITaxCode taxCode,
                                                       decimal taxInclusiveAmount, IDictionary<int, ITaxCode> taxCodeMetaData)
        {
            return SetTaxLocallyWithReapportion(cashPaymentEvent, lineIndex, taxCode, taxInclusiveAmount, taxCodeMetaData, true);
        }

        /// <summary>
        /// The X-inclusive zero branch calls the public SetTaxLocally, which always re-fits later
        /// lines in tax-exclusive mode, whatever reapportionTaxes says. The adjustment branch never
        /// re-fits. The last branch re-fits in tax-inclusive mode when the flag allows it.
        /// </summary>
        private ICashPaymentEvent SetTaxLocallyWithReapportion(ICashPaymentEvent cashPaymentEvent, int lineIndex, ITaxCode taxCode,
                                                               decimal taxInclusiveAmount, IDictionary<int, ITaxCode> taxCodeMetaData, bool reapportionTaxes)
        {
            bool isEventForeignCurrency = cashPaymentEvent.ForeignCurrencyId.HasValue;
            CheckSetTaxParameters(cashPaymentEvent, lineIndex);
            var line = cashPaymentEvent.Lines.ElementAt(lineIndex);

            if ((taxCode != null) && (taxCode.CodeType == TaxCodeType.XInclusiveZero))
            {
                // X-inclusive zero rate
                // The line amount must be set to the amount with this service
                SetLineAmount(cashPaymentEvent, line, taxInclusiveAmount);

                SetTaxLocally(cashPaymentEvent, lineIndex, taxCode, taxCodeMetaData);
            }
            else if (line is ICashPaymentEventAdjustmentLine)
            {
                if (taxCode == null)
                {
                    line.TaxTransaction = null;
                    SetLineAmount(cashPaymentEvent, line, taxInclusiveAmount);
                }
                else
                {
                    var taxService = (ISAPITaxService)Application.CreateService<ITaxServiceLocal>(CompanyFile);
                    line.TaxTransaction = taxService.CreateTaxTransaction(taxCode, cashPaymentEvent.DateOccurred, taxInclusiveAmount,
                      true, false, cashPaymentEvent);
                }
            }
            else
            {
                if (taxCode == null)
                {
                    line.TaxTransaction = null;
                    SetLineAmount(cashPaymentEvent, line, taxInclusiveAmount);
                }
                else
                {
                    var lineData = CreateLineDataList(cashPaymentEvent);
                    var findLineInEventLines = FindDataLineInEventLines(lineData, lineIndex);
                    var taxTransaction = CreateTaxTransactionForLineTaxInclusive((ISAPICashPaymentEvent)cashPaymentEvent, findLineInEventLines, false, (ISAPITaxCode)taxCode, taxInclusiveAmount);
                    line.TaxTransaction = taxTransaction;
                    SetLineAmount(cashPaymentEvent, line,
                      taxInclusiveAmount - (isEventForeignCurrency ? taxTransaction.EffectiveTaxAmountForeign : taxTransaction.EffectiveTaxAmount.Value));
                }

                // Any changes after this line item will cause existing tax to go out of sync with the line so reapportion them.
                if (reapportionTaxes && lineIndex + 1 < cashPaymentEvent.Lines.Count)
                    ReapportionTaxes(cashPaymentEvent, lineIndex + 1, false, false, taxCodeMetaData);
            }

            return cashPaymentEvent;
        }

        /// <summary>
        /// Set tax tax exclusive amount.
        /// </summary>
        public ICashPaymentEvent SetTax(
            ICashPaymentEvent aggregateEvent
            , int lineIndex
            , ITaxCode taxCode)
        {
            // The tax code is reloaded by Id from the tax code service, so only the caller's Id is
            // used and the stored code's type and rates decide the tax. No tax code metadata is
            // passed on.
            if (taxCode != null)
            {
                taxCode = CompanyFile.Application.CreateService<ITaxCodeService>
                    (CompanyFile).GetItemById(taxCode.Id);
            }

            // Returns aggregateEvent to allow chaining to AddCheque
            return SetTaxLocally(aggregateEvent, lineIndex, taxCode, null);
        }

        /// <summary>
        /// Set tax. tax inclusive amount.
        /// </summary>
        public ICashPaymentEvent SetTax(
          ICashPaymentEvent aggregateEvent
          , int lineIndex
          , ITaxCode taxCode
          , decimal taxInclusiveAmount)
        {
            // Reloads the tax code by Id, like the tax-exclusive overload, before the
            // tax-inclusive split.
            if (taxCode != null)
            {
                taxCode = CompanyFile.Application.CreateService<ITaxCodeService>(CompanyFile).GetItemById(taxCode.Id);
            }

            // Returns aggregateEvent to allow chaining to AddCheque
            return SetTaxLocally(aggregateEvent, lineIndex, taxCode, taxInclusiveAmount, null);
        }

        /// <summary>
        /// Unlike the other two SetTax overloads, this one uses the caller's tax code object as
        /// given and passes the caller's metadata on.
        /// </summary>
        public ICashPaymentEvent SetTax(
          ICashPaymentEvent aggregateEvent
          , int lineIndex
          , ITaxCode taxCode
          , decimal taxInclusiveAmount
          , IDictionary<int, ITaxCode> taxCodeMetaData)
        {
            // Returns aggregateEvent to allow chaining to AddCheque
            return SetTaxLocally(aggregateEvent, lineIndex, taxCode, taxInclusiveAmount, taxCodeMetaData);
        }

        /// <summary>
        /// Valid indexes run from 0 to Lines.Count - 1, so an event with 3 lines accepts 0, 1 and
        /// 2. A null event or null Lines is reported as a null reference before the range check.
        /// </summary>
        private static void CheckSetTaxParameters(ICashPaymentEvent cashPaymentEvent, int lineIndex)
        {
            if (cashPaymentEvent == null)
            {
                throw new HuxleyApplicationException(ExceptionCodes.NullReference, "cashPaymentEvent is null");
            }

            if (cashPaymentEvent.Lines == null)
            {
                throw new HuxleyApplicationException(ExceptionCodes.NullReference, "line is null");
            }

            if (cashPaymentEvent.Lines.Count <= lineIndex || lineIndex < 0)
            {
                throw new HuxleyApplicationException(ExceptionCodes.InvalidMethodUsage, "line is not in this cashPaymentEvent");
            }
        }

        /// <summary>
        /// Creates a <see cref="ITaxTransaction" /> object and applies the tax.
        /// </summary>
        /// <param name="cashPaymentEvent">
        /// Event containing line to apply the tax
        /// </param>
        /// <param name="lineNo">
        /// Line number to apply the tax
        /// </param>
        /// <param name="isCollected">
        /// Should the tax amount be collected
        /// </param>
        /// <param name="taxCode">
        /// The tax code to apply to the line
        /// </param>
        /// <returns>
        /// A <see cref="ITaxTransaction" /> object.
        /// </returns>
        public ITaxTransaction CreateTaxTransactionForLineTaxExclusive(
            ISAPICashPaymentEvent cashPaymentEvent
            , int lineNo
            , bool isCollected
            , ISAPITaxCode taxCode)
        {
            // Check method parameters
            CheckCreateTaxTransactionForLineParameters(lineNo, cashPaymentEvent, taxCode);

            // Builds LineData for every line of the event, not just the target line, so the tax
            // service sees the whole event. lineNo is a position in that list.
            var lineData = CreateLineDataList(cashPaymentEvent);
            var taxService = (ISAPITaxService)Application.CreateService<ITaxServiceLocal>(CompanyFile);
            return taxService.CreateTaxTransactionForLineTaxExclusive(lineData, lineNo, cashPaymentEvent.DateOccurred, isCollected, taxCode, cashPaymentEvent);
        }

        /// <summary>
        /// Creates a <see cref="ITaxTransaction" /> object and applies the tax.
        /// </summary>
        /// <param name="cashPaymentEvent">
        /// Event containing line to apply the tax
        /// </param>
        /// <param name="lineNo">
        /// Line number to apply the tax
        /// </param>
        /// <param name="isCollected">
        /// Should the tax amount be collected
        /// </param>
        /// <param name="taxCode">
        /// The tax code to apply to the line
        /// </param>
        /// <param name="taxInclusiveAmount">
        /// Tax inclusive amount of the line's total, including tax
        /// </param>
        /// <returns>
        /// A <see cref="ITaxTransaction" /> object.
        /// </returns>
        public ITaxTransaction CreateTaxTransactionForLineTaxInclusive(
            ISAPICashPaymentEvent cashPaymentEvent
            , int lineNo
            , bool isCollected
            , ISAPITaxCode taxCode
            , decimal taxInclusiveAmount)
        {
            // Check method parameters
            CheckCreateTaxTransactionForLineParameters(lineNo, cashPaymentEvent, taxCode);

            // Builds LineData for the whole event, as the tax-exclusive version does, and gives
            // the tax service the full inclusive amount of the target line.
            var lineData = CreateLineDataList(cashPaymentEvent);
            var taxService = (ISAPITaxService)Application.CreateService<ITaxServiceLocal>(CompanyFile);
            return taxService.CreateTaxTransactionForLineTaxInclusive(lineData, lineNo, cashPaymentEvent.DateOccurred, isCollected, taxCode, taxInclusiveAmount, cashPaymentEvent);
        }
        /// <summary>
        /// Rejects a lineNo past the last line and a null tax code with standard argument
        /// exceptions.
        /// </summary>
        private static void CheckCreateTaxTransactionForLineParameters(int lineNo, ICashPaymentEvent cashPaymentEvent, ISAPITaxCode taxCode)
        {
            if (lineNo > cashPaymentEvent.Lines.Count - 1)
            {
                throw new System.ArgumentException("Invalid line number");
            }
            if (cashPaymentEvent == null)
            {
                throw new System.ArgumentNullException("cashPaymentEvent");
            }
            if (taxCode == null)
            {
                throw new System.ArgumentNullException("taxCode");
            }
        }

        /// <summary>
        /// Every line gets an entry. cnt advances once per line, so each LineId equals the line's
        /// position in Lines. Amounts are foreign when the event has a foreign currency and local
        /// otherwise, with a missing foreign amount read as 0.
        /// </summary>
        private static List<LineData> CreateLineDataList(ICashPaymentEvent cashPaymentEvent)
        {
            var lineData = new List<LineData>();
            int cnt = 0;
            foreach (var line in cashPaymentEvent.Lines)
            {
                var l = CreateLineData(line, cnt, cashPaymentEvent.ForeignCurrencyId.HasValue ? line.AmountForeign.GetValueOrDefault() : line.Amount.Value);

                if (l != null)
                {
                    lineData.Add(l);
                }
                cnt++;
            }
            return lineData;
        }

        /// <summary>
        /// The unit count is 1 unless the line is inventory based. A missing account becomes
        /// account 0. The line's current tax transaction is carried along so the tax service can
        /// see it.
        /// </summary>
        private static LineData CreateLineData(ICashPaymentEventLineBase line, int lineIndex, decimal amount)
        {
            decimal unitCount = 1.0m;
            var iLine = line as IInventoryBasedEventLine;
            if (iLine != null) unitCount = iLine.UnitCount;

            return new LineData(lineIndex, line.AccountId.GetValueOrDefault(0), amount, unitCount, line.TaxTransaction, false);
        }

        ///<summary>
        /// Reapportion the taxes in an aggregate sales/purchase service
        ///</summary>
        ///<param name="cashPaymentEvent">The service</param>
        ///<param name="startingFromLineNumber">Line number to start reapportioning</param>
        ///<param name="isTaxExclusive">Are the tax amounts based on tax-exclusive prices</param>
        ///<param name="isCollected">Are the tax amounts collected (sold tax or GST)</param>
        private void ReapportionTaxes(ICashPaymentEvent cashPaymentEvent, int startingFromLineNumber, bool isTaxExclusive, bool isCollected, IDictionary<int, ITaxCode> taxCodeMetaData)
        {
            // startingFromLineNumber must be an existing index, from 0 to Lines.Count - 1. Lines
            // are handled in ascending order. Each one rebuilds the line data, so in tax-inclusive
            // mode it sees the amounts already changed on earlier lines.
            if (startingFromLineNumber + 1 > cashPaymentEvent.Lines.Count || startingFromLineNumber < 0)
            {
                throw new System.ArgumentException("Invalid line number");
            }

            if (cashPaymentEvent == null)
            {
                throw new System.ArgumentNullException("cashPaymentEvent");
            }
            var taxService = (ISAPITaxService)Application.CreateService<ITaxServiceLocal>(CompanyFile);

            // Make each line's tax reflect the other changed taxes.
            for (int i = startingFromLineNumber; i < cashPaymentEvent.Lines.Count; i++)
            {
                var cashPaymentLine = cashPaymentEvent.Lines[i];
                if (cashPaymentLine?.TaxTransaction != null)
                {
                    ReapportionTaxesForLine(cashPaymentEvent, cashPaymentLine, i, isTaxExclusive, isCollected, taxService, taxCodeMetaData);
                }
                // If tax code is null, the amount should remain unchanged even if the preceeding
                // line amount is changed.  Hence we dont need to reapply the tax.
            }
        }

        /// <summary>
        /// Recomputes one line's tax with the tax code found from its current transaction, looked
        /// up through taxCodeMetaData when supplied. The new component amounts are copied into the
        /// existing transaction object instead of replacing it. In tax-exclusive mode the line
        /// amount stays as it is.
        /// </summary>
        private void ReapportionTaxesForLine(
            ICashPaymentEvent cashPaymentEvent
            , ICashPaymentEventLineBase currentCashPaymentLine
            , int lineNumber
            , bool isTaxExclusive
            , bool isCollected
            , ISAPITaxService taxService, IDictionary<int, ITaxCode> taxCodeMetaData)
        {
            bool isEventForeignCurrency = cashPaymentEvent.ForeignCurrencyId.HasValue;
            var lineData = CreateLineDataList(cashPaymentEvent);
            var currentTttr = currentCashPaymentLine.TaxTransaction;

            int lineDataForLine = FindDataLineInEventLines(lineData, lineNumber);
            if (isTaxExclusive)
            {
                // create new tax transaction
                var taxTransaction = taxService.CreateTaxTransactionForLineTaxExclusive(lineData, lineDataForLine, cashPaymentEvent.DateOccurred, isCollected,
                  TaxTransactionExtension.GetTaxCodeByIdFromTransaction(currentTttr, CompanyFile, taxCodeMetaData), cashPaymentEvent);
                // copy net amounts
                CopyComponentAmounts(taxTransaction, currentTttr);
            }
            else
            {
                // tax inclusive
                decimal amount = isEventForeignCurrency ? currentCashPaymentLine.AmountForeign.GetValueOrDefault() + currentCashPaymentLine.TaxTransaction.EffectiveTaxAmountForeign
                    : currentCashPaymentLine.Amount.Value + currentCashPaymentLine.TaxTransaction.EffectiveTaxAmount.Value;
                // create new taxtransaction
                var taxTransaction = taxService.CreateTaxTransactionForLineTaxInclusive(lineData, lineDataForLine, cashPaymentEvent.DateOccurred, isCollected,
                  TaxTransactionExtension.GetTaxCodeByIdFromTransaction(currentTttr, CompanyFile, taxCodeMetaData), amount, cashPaymentEvent);
                // copy net amounts
                CopyComponentAmounts(taxTransaction, currentTttr);

                if (isEventForeignCurrency)
                {
                    currentCashPaymentLine.AmountForeign = amount - taxTransaction.EffectiveTaxAmountForeign;
                    currentCashPaymentLine.Amount.Value = RoundingUtility.RoundLocalCurrency(currentCashPaymentLine.AmountForeign.GetValueOrDefault() / cashPaymentEvent.CurrencyExchangeRate.GetValueOrDefault(1));
                }
                else
                {
                    currentCashPaymentLine.Amount.Value = amount - taxTransaction.EffectiveTaxAmount.Value;
                }
            }
        }

        /// <summary>
        /// Both transactions must hold exactly one component per tax code, because Single throws
        /// when the current transaction has no match or more than one match for a code.
        /// </summary>
        private static void CopyComponentAmounts(ITaxTransaction taxTransaction, ITaxTransaction currentLineTransaction)
        {
            // Copy amounts from the original tax transaction
            // This will avoid changes for unaffected tax codes and also mitigates
            // rounding differences.
            // Note: This assumed that any changes to the line amount should not affect the net tax amount for existing tax codes
            foreach (var component in taxTransaction.Component)
            {
                var currentComponent = component;
                var transactionComponent = currentLineTransaction.Component.Single(ttc => ttc.TaxCodeId == currentComponent.TaxCodeId);

                if (transactionComponent.Amount.Value != component.Amount.Value)
                {
                    transactionComponent.Amount.Value = component.Amount.Value;
                }
                // only set foreign amount if it is different,
                //because this is a nullable type
                if (transactionComponent.AmountForeign != component.AmountForeign)
                {
                    transactionComponent.AmountForeign = component.AmountForeign;
                }

            }
        }

        /// <summary>
        /// Opens its own unit of work and hands the event and line IDs to the repository.
        /// UnReimburseExpenses works the same way for the opposite action.
        /// </summary>
        public void ReimburseExpenses(int eventId, int lineId)
        {
            using (IUnitOfWork dataSession = CompanyFile.GetNewUnitOfWork(false))
            {
                CashPaymentEventRepository.ReimburseExpenses(dataSession, eventId, lineId);
            }
        }

        public void UnReimburseExpenses(int eventId, int lineId)
        {
            using (IUnitOfWork dataSession = CompanyFile.GetNewUnitOfWork(false))
            {
                CashPaymentEventRepository.UnReimburseExpenses(dataSession, eventId, lineId);
            }
        }

        /// <summary>
        /// Runs the batch update and SubmitChanges inside one transaction scope. Complete is
        /// reached only after SubmitChanges returns, so an exception ends the scope without
        /// completing it.
        /// </summary>
        public void UpdateDocumentAction(IEnumerable<int> ids, DocumentAction documentActionPerformed)
        {
            using (HuxleyTransactionScope scope = new HuxleyTransactionScope(CompanyFile.Connection as ISAPIConnection))
            {
                using (var ds = CompanyFile.GetSummaryDataSession(false))
                {
                    UpdateDocumentAction(ds, ids, documentActionPerformed);
                    ds.SubmitChanges();
                }
                scope.Complete();
            }
        }

        public void UpdateDocumentAction(IDataSession ds, IEnumerable<int> eventIds, DocumentAction documentActionPerformed)
        {
            CashPaymentEventRepository.UpdateDocumentAction((IUnitOfWork)ds, eventIds, documentActionPerformed);
        }

        /// <summary>
        /// Event IDs and cheque numbers are paired by position, so the i-th number goes to the i-th
        /// event. Passing in lists avoids a copy, and any other sequence is materialised once.
        /// </summary>
        public void UpdateChequeAlreadyPrinted(IEnumerable<int> eventIds, IEnumerable<string> chequeNumbers)
        {
            var numbers = chequeNumbers as List<string> ?? chequeNumbers.ToList();
            var ids = eventIds as List<int> ?? eventIds.ToList();
            if (numbers.Count != ids.Count)
            {
                throw new ArgumentException("chequeNumber count must match eventIds count.");
            }

            using (var dataSession = CompanyFile.GetSummaryDataSession(false))
            {
                // accountId is overwritten on every pass, so it holds what the repository returned
                // for the last event ID. Empty lists leave it null, which also skips the
                // last-index lookup below.
                int? accountId = null;
                for (int i = 0; i < ids.Count; i++)
                {
                    // Always return one of them if the can be updated.
                    accountId = CashPaymentEventRepository.UpdateChequeAlreadyPrinted(dataSession, ids.ElementAt(i), numbers.ElementAt(i));

                }
                if (accountId.HasValue)
                {
                    var last = ids.Count - 1;
                    int lastNumber;
                    // Update the account id related ChequeNumberLatestUsed after updating batch cheque, when the last number is numeric.
                    if (int.TryParse(numbers.ElementAt(last), out lastNumber))
                    {
                        CompanyFile.Application.CreateService<ISAPIAccountIdentifierSequenceService>(CompanyFile).SetSequenceValue(dataSession, accountId.Value, lastNumber);
                    }
                }
                dataSession.SubmitChanges();
            }
        }

        #region Obsolete Members

        /// <summary>
        /// Holds the result of a spend money save: the new IDs, the last created event ID, a
        /// lifecycle UID and validation results. The constructor sets ValidationResults to an empty
        /// sequence, so it is never null unless a caller assigns null.
        /// </summary>
        public class SpendMoneyProcessReturn
        {
            public SpendMoneyProcessReturn()
            {
                ValidationResults = Enumerable.Empty<IValidationResult>();
            }
            //
            // Gets or sets the updated spend money uid.
            //
            public Guid? UpdatedCashPaymentUid { get; set; }
            //
            // Gets or sets the updated spend money ID.
            //
            public int? UpdatedCashPaymentId { get; set; }
            //
            // Gets or sets the last updated spend money ID.
            //
            public string LastCreatedEventId { get; set; }
            /// <summary>
            /// A unique identifier for the <see cref="ICashPaymentEvent">Event</see> and its children.
            /// Used to identify the different lifecycle states of an aggregate business document.
            /// </summary>
            public Guid? LifecycleUID { get; set; }

            public IEnumerable<IValidationResult> ValidationResults { get; set; }
        }

        #endregion

        /// <summary>
        /// Public overload that lets the caller turn off re-fitting of later lines. It is useful
        /// when several lines are set in a row and re-fitting is left to the caller.
        /// </summary>
        public ICashPaymentEvent SetTaxLocally(ICashPaymentEvent aggregateEvent, int lineIndex, ITaxCode taxCode, IDictionary<int, ITaxCode> taxCodeMetaData, bool reapportionTaxes)
        {
            return SetTaxLocallyWithReapportion(aggregateEvent, lineIndex, taxCode, taxCodeMetaData, reapportionTaxes);
        }

        /// <summary>
        /// Tax-inclusive counterpart of the overload above. Even with reapportionTaxes false, an
        /// X-inclusive zero code still re-fits later lines through the public SetTaxLocally.
        /// </summary>
        public ICashPaymentEvent SetTaxLocally(ICashPaymentEvent aggregateEvent, int lineIndex, ITaxCode taxCode, decimal taxInclusiveAmount,
                                              IDictionary<int, ITaxCode> taxCodeMetaData, bool reapportionTaxes)
        {
            return SetTaxLocallyWithReapportion(aggregateEvent, lineIndex, taxCode, taxInclusiveAmount, taxCodeMetaData, reapportionTaxes);
        }

        #endregion
    }
}
