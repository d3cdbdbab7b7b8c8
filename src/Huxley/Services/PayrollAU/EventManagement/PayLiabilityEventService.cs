/*
 * Manages pay liability events: numbering them, deciding whether they may be edited or deleted,
 * turning them into balanced journal transactions, and building prefilled liability lines from
 * employee payment events. Before insert or update validation, an event without an ID gets one,
 * either from the shared reversal sequence or from its pay-from account's ledger sequence. Insert
 * and delete hooks run after the base class work: they copy card names, may write a contact log,
 * and set the liability-paid flag on each employee payment line the event lists. Line creators
 * first load the payroll category, which throws if it is missing or has no account, then copy that
 * account onto the new line. No state is kept in fields; repositories and services come from the
 * company file on each access.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Activation.API;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.Services.Accounting;
using VALNEVIK.Huxley.API.Services.PayrollAU;
using VALNEVIK.Huxley.API.Services.SupplyChain;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.BusinessLayer.Framework.Utilities;
using VALNEVIK.Huxley.BusinessLayer.Framework.Validation;
using VALNEVIK.Huxley.Core;
using VALNEVIK.Huxley.Data.Repositories;
using VALNEVIK.Huxley.Data.Repositories.Util;
using VALNEVIK.Huxley.DataAccessLayer.Data;
using VALNEVIK.Huxley.ServiceModel;
using VALNEVIK.Huxley.Services.Accounting.EventManagement;
using VALNEVIK.Huxley.Services.API;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;
using VALNEVIK.Huxley.Services.API.PayrollAU.Services;
using VALNEVIK.Huxley.Services.API.SupplyChain;
using VALNEVIK.Huxley.Services.Constants;

namespace Huxley.Services.PayrollAU.EventManagement
{
    /// <summary>
    /// Registered as the pay liability event service for the standard product in the Australian
    /// compliance region, and exposed through the internal endpoint contract.
    /// </summary>
    [RegisterProfiledType(typeof (IPayLiabilityEventService), ProductCode.Standard, ComplianceRegion.Australia)]
    [EndpointContract(typeof (IIntPayLiabilityEventService))]
    public class PayLiabilityEventService : BaseTransferEventManagementService<IPayLiabilityEvent, ISAPIPayLiabilityEvent>, ISAPIPayLiabilityEventService
    {
        /// <summary>
        /// All state lives in the company file handed to the base class; the service keeps no
        /// fields of its own.
        /// </summary>
        public PayLiabilityEventService(ICompanyFile cf)
            : base(cf)
        { }

        #region Properties

        /// <summary>
        /// Each access asks the repository factory again and casts to the event-specific repository
        /// interface; an explicit cast like this throws if the factory returns another type.
        /// </summary>
        private IPayLiabilityEventRepository PayLiabilityEventRepository
        {
            get { return (IPayLiabilityEventRepository)CompanyFile.RepositoryFactory.GetRepository<ISAPIPayLiabilityEvent>(); }
        }

        private ICardRepository CardRepository
        {
            get { return (ICardRepository)CompanyFile.RepositoryFactory.GetRepository<ISAPICard>(); }
        }

        /// <summary>
        /// The cast to the internal interface gives access to UpdateLiabilityPaid, which
        /// UpdateEmployeePaymentEvent calls with the caller's unit of work.
        /// </summary>
        private ISAPIEmployeePaymentEventService EmployeePaymentEventService
        {
            get { return (ISAPIEmployeePaymentEventService)CompanyFile.Application.CreateService<IEmployeePaymentEventService>(CompanyFile); }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Reads the next formatted number of the given account's ledger sequence in its own unit
        /// of work, disposed before returning, so it runs outside any caller's session; when an
        /// event is saved without an ID, the validation hooks instead call
        /// IncrementAndReturnFormattedValue on the caller's session.
        /// </summary>
        public string GetNextEventId(int accountId)
        {
            using (IUnitOfWork uow = CompanyFile.GetNewUnitOfWork())
            {
                ISAPIAccountIdentifierSequenceService service = CompanyFile.Application.CreateService<ISAPIAccountIdentifierSequenceService>(CompanyFile);
                return service.GetNextFormattedValue(uow, accountId);
            }
        }

        /// <summary>
        /// Reversal and electronic payment numbers come from shared sequences keyed by event type,
        /// while ordinary events are numbered per pay-from account.
        /// </summary>
        public string GetNextReversalEventId()
        {
            return GetSequenceNumber(IdentifierSequenceEventType.PayLiabilityEventReversal);
        }

        public string GetNextElectronicPaymentEventId()
        {
            return GetSequenceNumber(IdentifierSequenceEventType.PayLiabilityEventElectronicPayment);
        }

        /// <summary>
        /// Same pattern as GetNextEventId, but it is keyed by event type instead of by account.
        /// </summary>
        private string GetSequenceNumber(IdentifierSequenceEventType eventType)
        {
            using (IUnitOfWork uow = CompanyFile.GetNewUnitOfWork())
            {
                ISAPIIdentifierSequenceService service = CompanyFile.Application.CreateService<ISAPIIdentifierSequenceService>(CompanyFile);
                return service.GetNextFormattedValue(uow, eventType);
            }
        }

        /// <summary>
        /// The base rules are checked first, and an electronically processed event is then refused
        /// even when they pass. A null flag counts as not processed. Example: base true with the
        /// flag true gives false; base true with the flag null gives true.
        /// </summary>
        public override bool EstablishIsFinanciallyDeletable(IDataSession ds, IPayLiabilityEvent evt)
        {
            if (!base.EstablishIsFinanciallyDeletable(ds, evt))
                return false;

            if (evt.IsElectronicallyProcessed.HasValue)
            {
                if (evt.IsElectronicallyProcessed.Value)
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Mirrors EstablishIsFinanciallyDeletable: the bank-deposit argument only reaches the base
        /// check, and an electronically processed event is locked against financial edits.
        /// </summary>
        public override bool EstablishIsFinanciallyEditable(IDataSession ds, IPayLiabilityEvent evt, bool? isIncludedInBankDeposit)
        {
            if (!base.EstablishIsFinanciallyEditable(ds, evt, isIncludedInBankDeposit))
                return false;

            if (evt.IsElectronicallyProcessed.HasValue)
            {
                if (evt.IsElectronicallyProcessed.Value)
                    return false;
            }

            return true;
        }

        #endregion

        #region Overridden Methods

        /// <summary>
        /// Update-time numbering only fills an empty EventId; unlike the insert hook, it never
        /// moves the account sequence for an event that already has a numeric ID. Events with no
        /// AccountId that are not reversals are left as they are.
        /// </summary>
        protected override void OnBeforeUpdateValidation(IDataSession ds, IPayLiabilityEvent item)
        {
            ISAPIIdentifierSequenceService identifierSequenceService = CompanyFile.Application.CreateService<ISAPIIdentifierSequenceService>(CompanyFile);

            // A set ReversedPayLiabilityEventId marks a reversal, which is numbered from the
            // shared reversal sequence whether or not it has an account.
            if (item.ReversedPayLiabilityEventId != null)
            {
                //If this is a missing-event reversal and it hasn't got a transaction number (because it was coded offline) - generate a transaction number for it here 
                if (string.IsNullOrEmpty(item.EventId))
                {
                    item.EventId = identifierSequenceService.IncrementAndReturnFormattedValue(ds, IdentifierSequenceEventType.PayLiabilityEventReversal);
                }
            }
            else
            {
                //If this event doesn't have an ID assigned to it yet (not coded offline) and has a valid account - generate the number from this account's ledger number sequence.
                if (item.AccountId != null)
                {
                    ISAPIAccountIdentifierSequenceService accountIdentifierSequenceService = CompanyFile.Application.CreateService<ISAPIAccountIdentifierSequenceService>(CompanyFile);

                    if (string.IsNullOrEmpty(item.EventId))
                    {
                        string newEventId = accountIdentifierSequenceService.IncrementAndReturnFormattedValue(ds, item.AccountId.Value);
                        // When the account sequence returns an empty string, EventId keeps its
                        // previous value.
                        if (newEventId != string.Empty)
                        {
                            item.EventId = newEventId;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Insert-time numbering has three cases: a reversal without an ID takes the next reversal
        /// number; an ordinary event without an ID takes the next number from its pay-from account;
        /// an ordinary event that arrives with a numeric ID moves that account's sequence to its
        /// number. An ordinary event without an AccountId is not changed.
        /// </summary>
        protected override void OnBeforeInsertValidation(IDataSession ds, IPayLiabilityEvent item)
        {
            ISAPIIdentifierSequenceService identifierSequenceService = CompanyFile.Application.CreateService<ISAPIIdentifierSequenceService>(CompanyFile);

            if (item.ReversedPayLiabilityEventId != null)
            {
                //If this is a missing-event reversal and it hasn't got a transaction number (because it was coded offline) - generate a transaction number for it here 
                if (string.IsNullOrEmpty(item.EventId))
                {
                    item.EventId = identifierSequenceService.IncrementAndReturnFormattedValue(ds, IdentifierSequenceEventType.PayLiabilityEventReversal);
                }
            }
            else
            {
                if (item.AccountId != null)
                {
                    ISAPIAccountIdentifierSequenceService accountIdentifierSequenceService = CompanyFile.Application.CreateService<ISAPIAccountIdentifierSequenceService>(CompanyFile);

                    //If this event doesn't have an ID assigned to it yet (not coded offline) and has a valid account - generate the number from this account's ledger number sequence.
                    if (string.IsNullOrEmpty(item.EventId))
                    {
                        string newEventId = accountIdentifierSequenceService.IncrementAndReturnFormattedValue(ds, item.AccountId.Value);
                        if (newEventId != string.Empty)
                        {
                            item.EventId = newEventId;
                            // Ends the hook once a fresh number has been assigned, so the resync
                            // in the else branch runs only for events that arrived with an ID.
                            return;
                        }
                    }
                    else
                    {
                        //If we do have an Event Id, we need to move the sequence forward (as the account ledger number sequence counter in Product.Identifiers
                        //could be behind, i.e. LESD numbering mode turned on at a more recent date than when the last bank transaction was code with that number)
                        int eventIdAsInt;
                        // IDs that are not numeric leave the sequence alone. Example: EventId
                        // "1042" passes 1042 to SetSequenceValue for that account, while "CHQ-7"
                        // fails TryParse and is skipped.
                        if (int.TryParse(item.EventId, out eventIdAsInt))
                            accountIdentifierSequenceService.SetSequenceValue(ds, item.AccountId.Value, eventIdAsInt);
                    }
                }
            }
        }

        /// <summary>
        /// Builds a single journal transaction with the pay-from account on one side and the event
        /// lines on the other; the side each one takes depends on its sign.
        /// </summary>
        protected override ISAPIJournalTransaction CreateJournalTransaction(IPayLiabilityEvent accountingEvent)
        {
            // The transaction is tagged with the PayLiability source journal type and carries the
            // event's ID as its identifier and its memo as the description.
            ISAPIJournalTransaction journalTransaction = CreateNewJournalTransaction(accountingEvent, SourceJournalType.PayLiability);

            journalTransaction.EventIdentifier = accountingEvent.EventId;
            journalTransaction.Description = accountingEvent.Memo;

            // The header is filled in before this check, but no journal line exists yet, so a
            // missing pay-from account throws before anything is added.
            if (!accountingEvent.AccountId.HasValue)
                throw new HuxleyApplicationException(ExceptionCodes.InvalidAccount, "Pay from account cannot be null.");

            // isPayAccountUsed chooses between consolidating lines into the transaction and
            // appending them as they are. It is cleared only for a single line that posts to the
            // pay-from account itself for exactly the event amount. Example: pay-from account 12
            // with amount 50.00 and one line on account 12 for 50.00 gives a credit and a debit of
            // 50.00 on account 12, and both are appended as separate lines without consolidation.
            bool isPayAccountUsed = true;
            if (accountingEvent.Lines.Count() == 1)
            {
                if (accountingEvent.AccountId == accountingEvent.Lines.First().AccountId && accountingEvent.Amount.Value == accountingEvent.Lines.First().Amount.Value)
                {
                    isPayAccountUsed = false;
                }
            }

            int payAccountId = accountingEvent.AccountId.Value;
            decimal payAccountAmount = Math.Abs(accountingEvent.Amount.Value);
            // A positive or zero event amount credits the pay-from account, and each line below
            // takes the opposite side, which keeps the journal balanced. Example: an amount of
            // -120.00 gives a debit of 120.00 to the pay-from account.
            bool isCreditPayAccount = accountingEvent.Amount.Value >= 0 ? true : false;

            // The pay-from line carries the event memo and is placed in the transaction before any
            // event line.
            IJournalLine payJournalLine = JournalServiceInstance.GetNewJournalLine(payAccountId, payAccountAmount, 0, isCreditPayAccount, null, accountingEvent.Memo);

            if (isPayAccountUsed)
            {
                JournalServiceInstance.ConsolidateLineIntoTransaction(journalTransaction, payJournalLine);
            }
            else
            {
                journalTransaction.JournalLines.Add(payJournalLine);
            }

            // Event lines are first consolidated among themselves into a new list, then either
            // consolidated into the transaction or appended one by one, following the same choice
            // made for the pay-from line.
            IEnumerable<IJournalLine> journalLines = CreatePayLiabilityEventLineJournalLines(accountingEvent.Lines);

            if (isPayAccountUsed)
            {
                JournalServiceInstance.ConsolidateLinesIntoTransaction(journalTransaction, journalLines);
            }
            else
            {
                foreach (var journalLine in journalLines)
                {
                    journalTransaction.JournalLines.Add(journalLine);
                }
            }

            return journalTransaction;
        }

        /// <summary>
        /// The Select is lazy, so CreateJournalLine runs for each line only when
        /// ConsolidateLinesIntoJournalLines enumerates it; the filled list is what gets returned.
        /// </summary>
        private IEnumerable<IJournalLine> CreatePayLiabilityEventLineJournalLines(IEnumerable<IPayLiabilityEventLineBase> lines)
        {
            IList<IJournalLine> list = new List<IJournalLine>();
            JournalServiceInstance.ConsolidateLinesIntoJournalLines(list, lines.Select(CreateJournalLine));
            return list;
        }

        /// <summary>
        /// Builds the journal entry for one event line from the line's account and the absolute
        /// value of its amount. Example: a line amount of -35.00 becomes a credit of 35.00, and
        /// 35.00 becomes a debit of 35.00, on the line's account.
        /// </summary>
        private IJournalLine CreateJournalLine(IPayLiabilityEventLineBase accountingEventLine)
        {
            decimal absoluteAmount = accountingEventLine.Amount.Value;
            // Lines use the opposite sign rule to the pay-from account: a positive line amount
            // becomes a debit, a negative one a credit. A zero amount is a debit of 0.
            bool isCredit = accountingEventLine.Amount.Value >= 0 ? false : true;
            absoluteAmount = Math.Abs(absoluteAmount);

            return CreateNewJournalLine(accountingEventLine.AccountId, null, string.Empty, absoluteAmount, 0,
                isCredit);
        }

        /// <summary>
        /// Lets callers ask whether any pay liability event still refers to a given employee
        /// payment event. The session is cast to a unit of work, which throws if the caller passes
        /// a different kind of session.
        /// </summary>
        public bool HasEventsReferenceEmployeePaymentEventId(IDataSession ds, int employeePaymentEventId)
        {
            return PayLiabilityEventRepository.HasEventsReferenceEmployeePaymentEventId((IUnitOfWork)ds, employeePaymentEventId);
        }

        /// <summary>
        /// Gets a duplicate of the original from the repository, flips it with Reverse, and links
        /// it back through the original's Id. The electronic flag is cleared so the processing lock
        /// in the Establish methods does not apply to the reversal. The memo is replaced with the
        /// localised reversal text, filled with the copy's EventId and its short date in the
        /// company file culture.
        /// </summary>
        public override IPayLiabilityEvent GetReversal(IPayLiabilityEvent originalEvent)
        {
            ISAPIPayLiabilityEvent reversingEvent = PayLiabilityEventRepository.GetDuplicateItem((ISAPIPayLiabilityEvent)originalEvent);
            reversingEvent.Reverse();
            reversingEvent.ReversedPayLiabilityEventId = originalEvent.Id;
            reversingEvent.IsElectronicallyProcessed = false;
            reversingEvent.Memo = string.Format(Languages.ReversalMemoText, reversingEvent.EventId, LocalisationHelper.GetFormattedDateShort(reversingEvent.DateOccurred, CompanyFile.Culture.CultureInfo));
            return reversingEvent;
        }

        /// <summary>
        /// Reuses CreateJournalTransaction, so the preview is exactly the one transaction that
        /// method builds, and a missing pay-from account throws here too.
        /// </summary>
        protected override IEnumerable<IJournalTransaction> PreviewJournal(IPayLiabilityEvent payLiabilityEvent)
        {
            return new List<IJournalTransaction> { CreateJournalTransaction(payLiabilityEvent) };
        }

        #endregion

        #region Creators

        /// <summary>
        /// Each creator follows the same steps: authorize, open a short-lived unit of work, and
        /// load the category, which throws if the category is missing or has no account. The
        /// repository then prefills a line from the employee payment events, and the category's
        /// account is written onto that line.
        /// </summary>
        public IPayLiabilityEventDeductionLine GetNewDeductionLine(IEnumerable<IEmployeePaymentEvent> employeePaymentEvents, int deductionPayrollCategoryId)
        {
            // Authorization runs before any database access, so a caller that is refused fails
            // before the category is read.
            Authorize();
            using (IUnitOfWork uow = CompanyFile.GetNewUnitOfWork())
            {
                ISAPIDeductionPayrollCategory deductionPayrollCategory = GetDeductionPayrollCategory(uow, deductionPayrollCategoryId);

                ISAPIPayLiabilityEventDeductionLine line = PayLiabilityEventRepository.GetNewDeductionLine(employeePaymentEvents, deductionPayrollCategoryId);

                // This is always true here, because GetDeductionPayrollCategory already throws
                // when AccountId is null; the check only guards the unwrap.
                if (deductionPayrollCategory.AccountId.HasValue)
                    line.AccountId = deductionPayrollCategory.AccountId.Value;

                return line;
            }
        }

        /// <summary>
        /// Same steps as GetNewDeductionLine, using the expense category and its account.
        /// </summary>
        public IPayLiabilityEventExpenseLine GetNewExpenseLine(IEnumerable<IEmployeePaymentEvent> employeePaymentEvents, int expensePayrollCategoryId)
        {
            Authorize();
            using (IUnitOfWork uow = CompanyFile.GetNewUnitOfWork())
            {
                ISAPIExpensePayrollCategory expensePayrollCategory = GetExpensePayrollCategory(uow, expensePayrollCategoryId);

                ISAPIPayLiabilityEventExpenseLine line = PayLiabilityEventRepository.GetNewExpenseLine(employeePaymentEvents, expensePayrollCategoryId);

                if (expensePayrollCategory.AccountId.HasValue)
                    line.AccountId = expensePayrollCategory.AccountId.Value;
                
                return line;
            }
        }

        /// <summary>
        /// Same steps as the other creators; the superannuation creators also pass the card ID
        /// through to the repository when building the line.
        /// </summary>
        public IPayLiabilityEventSuperannuationDeductionAfterTaxLine GetNewSuperannuationDeductionAfterTaxLine(IEnumerable<IEmployeePaymentEvent> employeePaymentEvents, int superannuationPayrollCategoryId, int cardId)
        {
            Authorize();
            using (IUnitOfWork uow = CompanyFile.GetNewUnitOfWork())
            {
                ISAPISuperannuationDeductionAfterTaxPayrollCategory superannuationDeductionAfterTaxPayrollCategory
                    = GetSuperannuationDeductionAfterTaxPayrollCategory(uow, superannuationPayrollCategoryId);

                ISAPIPayLiabilityEventSuperannuationDeductionAfterTaxLine line =
                    PayLiabilityEventRepository.GetNewSuperannuationDeductionAfterTaxLine(employeePaymentEvents,
                        superannuationPayrollCategoryId, cardId);

                if (superannuationDeductionAfterTaxPayrollCategory.AccountId.HasValue)
                    line.AccountId = superannuationDeductionAfterTaxPayrollCategory.AccountId.Value;

                return line;
            }
        }

        /// <summary>
        /// Same steps as GetNewSuperannuationDeductionAfterTaxLine, using the before-tax
        /// superannuation deduction category.
        /// </summary>
        public IPayLiabilityEventSuperannuationDeductionBeforeTaxLine GetNewSuperannuationDeductionBeforeTaxLine(IEnumerable<IEmployeePaymentEvent> employeePaymentEvents, int superannuationPayrollCategoryId, int cardId)
        {
            Authorize();
            using (IUnitOfWork uow = CompanyFile.GetNewUnitOfWork())
            {
                ISAPISuperannuationDeductionBeforeTaxPayrollCategory superannuationDeductionBeforeTaxPayrollCategory
                    = GetSuperannuationDeductionBeforeTaxPayrollCategory(uow, superannuationPayrollCategoryId);

                ISAPIPayLiabilityEventSuperannuationDeductionBeforeTaxLine line =
                    PayLiabilityEventRepository.GetNewSuperannuationDeductionBeforeTaxLine(employeePaymentEvents,
                        superannuationPayrollCategoryId, cardId);

                if (superannuationDeductionBeforeTaxPayrollCategory.AccountId.HasValue)
                    line.AccountId = superannuationDeductionBeforeTaxPayrollCategory.AccountId.Value;

                return line;
            }
        }

        /// <summary>
        /// Same steps again, using the superannuation expense category and the given card ID.
        /// </summary>
        public IPayLiabilityEventSuperannuationExpenseLine GetNewSuperannuationExpenseLine(IEnumerable<IEmployeePaymentEvent> employeePaymentEvents, int superannuationPayrollCategoryId, int cardId)
        {
            Authorize();
            using (IUnitOfWork uow = CompanyFile.GetNewUnitOfWork())
            {
                ISAPISuperannuationExpensePayrollCategory superannuationExpensePayrollCategory
                    = GetSuperannuationExpensePayrollCategory(uow, superannuationPayrollCategoryId);

                ISAPIPayLiabilityEventSuperannuationExpenseLine line =
                    PayLiabilityEventRepository.GetNewSuperannuationExpenseLine(employeePaymentEvents,
                        superannuationPayrollCategoryId, cardId);

                if (superannuationExpensePayrollCategory.AccountId.HasValue)
                    line.AccountId = superannuationExpensePayrollCategory.AccountId.Value;

                return line;
            }
        }

        /// <summary>
        /// Same steps as GetNewDeductionLine, using the tax category and its account.
        /// </summary>
        public IPayLiabilityEventTaxLine GetNewTaxLine(IEnumerable<IEmployeePaymentEvent> employeePaymentEvents, int taxPayrollCategoryId)
        {
            Authorize();
            using (IUnitOfWork uow = CompanyFile.GetNewUnitOfWork())
            {
                ISAPITaxPayrollCategory taxPayrollCategory = GetTaxPayrollCategory(uow, taxPayrollCategoryId);

                ISAPIPayLiabilityEventTaxLine line = PayLiabilityEventRepository.GetNewTaxLine(employeePaymentEvents, taxPayrollCategoryId);

                if (taxPayrollCategory.AccountId.HasValue)
                    line.AccountId = taxPayrollCategory.AccountId.Value;
                
                return line;
            }
        }

        #endregion

        #region Load date from database

        /// <summary>
        /// Each load helper fetches the category by ID through its own repository, with the
        /// caller's unit of work. It throws AccountingOperationUnsuccessful when the category is
        /// missing or has no account, so every creator can rely on a real account to copy.
        /// </summary>
        private ISAPIDeductionPayrollCategory GetDeductionPayrollCategory(IUnitOfWork uow, int deductionPayrollCategoryId)
        {
            ISAPIDeductionPayrollCategory deductionPayrollCategory =
                ((IDeductionPayrollCategoryRepository)CompanyFile.RepositoryFactory.GetRepository<ISAPIDeductionPayrollCategory>()).
                    GetItemById(uow, deductionPayrollCategoryId);

            if (deductionPayrollCategory == null)
                throw new HuxleyApplicationException(ExceptionCodes.AccountingOperationUnsuccessful, "The deductionPayrollCategoryId does not exist");
            if (!deductionPayrollCategory.AccountId.HasValue)
                throw new HuxleyApplicationException(ExceptionCodes.AccountingOperationUnsuccessful, "The deduction payroll category has no account");

            return deductionPayrollCategory;
        }

        private ISAPIExpensePayrollCategory GetExpensePayrollCategory(IUnitOfWork uow, int expensePayrollCategoryId)
        {
            ISAPIExpensePayrollCategory expensePayrollCategory =
                ((IExpensePayrollCategoryRepository)CompanyFile.RepositoryFactory.GetRepository<ISAPIExpensePayrollCategory>()).
                    GetItemById(uow, expensePayrollCategoryId);

            if (expensePayrollCategory == null)
                throw new HuxleyApplicationException(ExceptionCodes.AccountingOperationUnsuccessful, "The expensePayrollCategoryId does not exist");
            if (!expensePayrollCategory.AccountId.HasValue)
                throw new HuxleyApplicationException(ExceptionCodes.AccountingOperationUnsuccessful, "The expense payroll category has no account");

            return expensePayrollCategory;
        }

        private ISAPISuperannuationDeductionAfterTaxPayrollCategory GetSuperannuationDeductionAfterTaxPayrollCategory(IUnitOfWork uow, int superannuationDeductionAfterTaxPayrollCategoryId)
        {
            ISAPISuperannuationDeductionAfterTaxPayrollCategory superannuationDeductionAfterTaxPayrollCategory =
                ((ISuperannuationDeductionAfterTaxPayrollCategoryRepository)CompanyFile.RepositoryFactory.GetRepository<ISAPISuperannuationDeductionAfterTaxPayrollCategory>()).
                    GetItemById(uow, superannuationDeductionAfterTaxPayrollCategoryId);

            if (superannuationDeductionAfterTaxPayrollCategory == null)
                throw new HuxleyApplicationException(ExceptionCodes.AccountingOperationUnsuccessful, "The superannuationDeductionAfterTaxPayrollCategoryId does not exist");
            if (!superannuationDeductionAfterTaxPayrollCategory.AccountId.HasValue)
                throw new HuxleyApplicationException(ExceptionCodes.AccountingOperationUnsuccessful, "The superannuation deduction after tax payroll category has no account");

            return superannuationDeductionAfterTaxPayrollCategory;
        }

        private ISAPISuperannuationDeductionBeforeTaxPayrollCategory GetSuperannuationDeductionBeforeTaxPayrollCategory(IUnitOfWork uow, int superannuationDeductionBeforeTaxPayrollCategoryId)
        {
            ISAPISuperannuationDeductionBeforeTaxPayrollCategory superannuationDeductionBeforeTaxPayrollCategory =
                ((ISuperannuationDeductionBeforeTaxPayrollCategoryRepository)CompanyFile.RepositoryFactory.GetRepository<ISAPISuperannuationDeductionBeforeTaxPayrollCategory>()).
                    GetItemById(uow, superannuationDeductionBeforeTaxPayrollCategoryId);

            if (superannuationDeductionBeforeTaxPayrollCategory == null)
                throw new HuxleyApplicationException(ExceptionCodes.AccountingOperationUnsuccessful, "The superannuationDeductionBeforeTaxPayrollCategoryId does not exist");
            if (!superannuationDeductionBeforeTaxPayrollCategory.AccountId.HasValue)
                throw new HuxleyApplicationException(ExceptionCodes.AccountingOperationUnsuccessful, "The superannuation deduction before tax payroll category has no account");

            return superannuationDeductionBeforeTaxPayrollCategory;
        }

        private ISAPISuperannuationExpensePayrollCategory GetSuperannuationExpensePayrollCategory(IUnitOfWork uow, int superannuationExpensePayrollCategoryId)
        {
            ISAPISuperannuationExpensePayrollCategory superannuationExpensePayrollCategory =
                ((ISuperannuationExpensePayrollCategoryRepository)CompanyFile.RepositoryFactory.GetRepository<ISAPISuperannuationExpensePayrollCategory>()).
                    GetItemById(uow, superannuationExpensePayrollCategoryId);

            if (superannuationExpensePayrollCategory == null)
                throw new HuxleyApplicationException(ExceptionCodes.AccountingOperationUnsuccessful, "The superannuationExpensePayrollCategoryId does not exist");
            if (!superannuationExpensePayrollCategory.AccountId.HasValue)
                throw new HuxleyApplicationException(ExceptionCodes.AccountingOperationUnsuccessful, "The superannuation expense payroll category has no account");

            return superannuationExpensePayrollCategory;
        }

        /// <summary>
        /// The same missing-or-no-account rule applies to tax categories, with its own exception
        /// messages.
        /// </summary>
        private ISAPITaxPayrollCategory GetTaxPayrollCategory(IUnitOfWork uow, int taxPayrollCategoryId)
        {
            ISAPITaxPayrollCategory taxPayrollCategory =
                ((ITaxPayrollCategoryRepository)CompanyFile.RepositoryFactory.GetRepository<ISAPITaxPayrollCategory>()).
                    GetItemById(uow, taxPayrollCategoryId);

            if (taxPayrollCategory == null)
                throw new HuxleyApplicationException(ExceptionCodes.AccountingOperationUnsuccessful, "The taxPayrollCategoryId does not exist");
            if (!taxPayrollCategory.AccountId.HasValue)
                throw new HuxleyApplicationException(ExceptionCodes.AccountingOperationUnsuccessful, "The tax payroll category has no account");

            return taxPayrollCategory;
        }

        #endregion

        /// <summary>
        /// The order of steps matters. Base insert work runs first, then card names are copied onto
        /// the event and a contact log may be written. Last, each linked employee payment line is
        /// marked paid for a normal event, or unpaid for a reversal. Example: inserting a reversal
        /// of a paid liability passes false and reopens the lines it lists.
        /// </summary>
        protected override void OnInsertEvent(IDataSession ds, IPayLiabilityEvent eventToInsert)
        {
            base.OnInsertEvent(ds, eventToInsert);
            AddName((IUnitOfWork)ds, eventToInsert);
            AddContactLogForEveryCheque(ds, eventToInsert);
            UpdateEmployeePaymentEvent((IUnitOfWork)ds, eventToInsert.Lines, !eventToInsert.IsReversal);
        }

        /// <summary>
        /// After the base delete work, the repository removes reversal references to this event's
        /// Id.
        /// </summary>
        protected override void OnDeleteEvent(IDataSession ds, IPayLiabilityEvent eventToDelete)
        {
            base.OnDeleteEvent(ds, eventToDelete);
            RemoveReversalReferenceToEvent(ds, eventToDelete);
        }

        /// <summary>
        /// The reversal check runs before the base delete and before changes are submitted; the
        /// employee payment lines are updated after the submit. Deleting an ordinary event passes
        /// false and reopens its lines. Deleting a reversal whose original still exists passes true
        /// and marks those lines paid again, because the original payment is still in place.
        /// </summary>
        protected override void OnAfterItemDelete(IDataSession ds, IPayLiabilityEvent itemThatWasDeleted)
        {
            bool isLiabilityPaid = IsReversalAndReversedEventExist(ds, itemThatWasDeleted);
            base.OnAfterItemDelete(ds, itemThatWasDeleted);
            ((IUnitOfWork)ds).SubmitChanges();
            UpdateEmployeePaymentEvent((IUnitOfWork)ds, itemThatWasDeleted.Lines, isLiabilityPaid);
        }

        /// <summary>
        /// Flattens the PayLiabilityDetails of every line and updates each referenced employee
        /// payment line in turn, all with the same paid flag; a line with no details adds nothing.
        /// </summary>
        private void UpdateEmployeePaymentEvent(IUnitOfWork uow, IEnumerable<IPayLiabilityEventLineBase> eventLines, bool isLiabilityPaid)
        {
            foreach (IPayLiabilityDetails payLiabilityDetails in eventLines.Select(l => l.PayLiabilityDetails).SelectMany(pld => pld))
            {
                EmployeePaymentEventService.UpdateLiabilityPaid(uow, payLiabilityDetails.EmployeePaymentEventId,
                    payLiabilityDetails.EmployeePaymentEventLineId, isLiabilityPaid);
            }
        }

        private void RemoveReversalReferenceToEvent(IDataSession ds, IPayLiabilityEvent eventToDelete)
        {
            PayLiabilityEventRepository.RemoveReversalReferenceToEvent((IUnitOfWork)ds, eventToDelete.Id);
        }

        /// <summary>
        /// Returns true only when the event is a reversal, names the event it reversed, and that
        /// event still exists in the repository; every other case returns false.
        /// </summary>
        private bool IsReversalAndReversedEventExist(IDataSession ds, IPayLiabilityEvent eventToDelete)
        {
            if (eventToDelete.IsReversal)
            {
                if (eventToDelete.ReversedPayLiabilityEventId != null)
                {
                    return Repository.ItemExists((IUnitOfWork)ds, eventToDelete.ReversedPayLiabilityEventId.Value);
                }
            }
            return false;
        }

        /// <summary>
        /// Copies the card's current name fields onto the event on insert and on update. For an
        /// individual, last and first name are filled from Name and Name2; for any other card, only
        /// the company name is filled. The card is used without a null check, so CardId must point
        /// at an existing card.
        /// </summary>
        private void AddName(IUnitOfWork ds, IPayLiabilityEvent eventToInsert)
        {
            if (eventToInsert.CardId != null)
            {
                var card = CardRepository.GetItemById(ds, eventToInsert.CardId.Value);

                if (card.IsIndividual)
                {
                    //LastName
                    eventToInsert.CardLastName = card.Name;
                    eventToInsert.CardFirstName = card.Name2;
                }
                else
                {
                    eventToInsert.CardCompanyName = card.CompanyName;
                }
            }
        }

        /// <summary>
        /// An update repeats the name and contact-log steps of an insert but leaves the employee
        /// payment lines' paid flags unchanged.
        /// </summary>
        protected override void OnUpdateEvent(IDataSession ds, IPayLiabilityEvent eventToUpdate)
        {
            base.OnUpdateEvent(ds, eventToUpdate);
            AddName((IUnitOfWork)ds, eventToUpdate);
            AddContactLogForEveryCheque(ds, eventToUpdate);
        }

        /// <summary>
        /// Writes a contact log against the event's card when the company preference for automatic
        /// cheque logs is on. Events without a card, or with the preference off, are skipped.
        /// OnUpdateEvent also calls this, so each save of such an event adds another log entry.
        /// </summary>
        private void AddContactLogForEveryCheque(IDataSession ds, IPayLiabilityEvent payLiabilityEvent)
        {
            if (!payLiabilityEvent.CardId.HasValue)
                return;

            var companyPreferencesService = CompanyFile.Application.CreateService<VALNEVIK.Huxley.API.Services.Core.ICompanyPreferencesService>(CompanyFile);
            if (!((IIntCompanyPreferences)companyPreferencesService.GetPreferences()).AutoLogForCheques)
                return;
            var contactLogService = CompanyFile.Application.CreateService<ISAPIContactLogService>(CompanyFile);
            var newContactLog = contactLogService.GetNewItem(ds, payLiabilityEvent.CardId.Value);
            newContactLog.ContactDate = payLiabilityEvent.DateOccurred;

            // The "C" format uses the current thread culture's currency pattern. Example: 1250.5
            // under an Australian English culture gives Notes "Paid $1,250.50; ID No. 000123" for
            // an EventId of 000123.
            string amountPaidString = payLiabilityEvent.Amount.Value.ToString("C");
            newContactLog.Notes = $"Paid {amountPaidString}; ID No. {payLiabilityEvent.EventId}";
            contactLogService.InsertItem(ds, newContactLog, true);
        }
    }
}
