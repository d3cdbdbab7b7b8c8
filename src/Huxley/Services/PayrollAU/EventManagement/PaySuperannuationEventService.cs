/*
 * Records superannuation payments as accounting events. It allocates event ids from the company's
 * identifier sequence and posts a journal with one bank line against the event's account, plus
 * lines built from the event lines. It also builds reversal copies of existing events. Inserting
 * an event marks each referenced employee payment line as liability paid, and deleting one clears
 * that mark. The base transfer service drives the insert, delete and preview hooks overridden
 * here, and the repository and other services are resolved from the company file on every access.
 */
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.Journal;
using VALNEVIK.Huxley.API.Services.PayrollAU;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.Core;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.BusinessLayer.Framework.Utilities;
using VALNEVIK.Huxley.ServiceModel;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.EventManagement;
using VALNEVIK.Huxley.Services.API.Journal;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;
using VALNEVIK.Huxley.Services.API.PayrollAU.Services;
using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.Services.Accounting.EventManagement;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Huxley.Services.PayrollAU.EventManagement
{
    [EndpointContract(typeof(IIntPaySuperannuationEventService))]
    [RegisterProfiledType(typeof(IPaySuperannuationEventService))]
    public class PaySuperannuationEventService :
        BaseTransferEventManagementService<IPaySuperannuationEvent, ISAPIPaySuperannuationEvent>,
        ISAPIPaySuperannuationEventService
    {
        #region Constructor
        public PaySuperannuationEventService(ICompanyFile cf) : base(cf) { }
        #endregion

        /// <summary>
        /// Increments the superannuation event sequence and returns the formatted value, so each
        /// call uses up a number even if the id is never saved.
        /// </summary>
        public string GetNextPaySuperannuationEventId()
        {
            return GetSequenceNumber(IdentifierSequenceEventType.PaySuperannuationEvent);
        }

        /// <summary>
        /// Draws from the reversing sequence rather than the superannuation one; like the method
        /// above, each call advances it.
        /// </summary>
        public string GetNextReversalEventId()
        {
            return GetSequenceNumber(IdentifierSequenceEventType.Reversing);
        }

        /// <summary>
        /// Opens and disposes its own unit of work, so the increment does not depend on any session
        /// the caller holds, whereas AllocateEventId increments inside the caller's session.
        /// </summary>
        private string GetSequenceNumber(IdentifierSequenceEventType eventType)
        {
            using (var uow = CompanyFile.GetNewUnitOfWork(true))
            {
                return CompanyFile.Application.CreateService<ISAPIIdentifierSequenceService>(CompanyFile)
                    .IncrementAndReturnFormattedValue(uow, eventType);
            }
        }

        /// <summary>
        /// A new service instance is created on each access, which means once per line inside
        /// UpdateEmployeePaymentEvent.
        /// </summary>
        private ISAPIEmployeePaymentEventService EmployeePaymentEventService => (ISAPIEmployeePaymentEventService)CompanyFile.Application.CreateService<IEmployeePaymentEventService>(CompanyFile);

        /// <summary>
        /// Runs before insert validation so the event already carries an id when it is validated.
        /// </summary>
        protected override void OnBeforeInsertValidation(IDataSession ds, IPaySuperannuationEvent item)
        {
            AllocateEventId(ds, item);
        }

        public void AllocateEventId(IDataSession ds, IPaySuperannuationEvent item)
        {
            // An id already set on the event is kept and no sequence number is consumed.
            if (String.IsNullOrEmpty(item.EventId))
            {
                var numbering = CompanyFile.Application.CreateService<ISAPIIdentifierSequenceService>(CompanyFile);
                item.EventId = numbering.IncrementAndReturnFormattedValue(ds, IdentifierSequenceEventType.PaySuperannuationEvent);
            }
        }

        public bool HasEventsReferenceEmployeePaymentEventId(IDataSession ds, int employeePaymentEventId)
        {
            // The session is cast to a unit of work, so a session of any other kind fails with an
            // InvalidCastException.
            return PaySuperannuationEventRepository.HasEventsReferenceEmployeePaymentEventId((IUnitOfWork)ds, employeePaymentEventId);
        }

        protected override void OnInsertEvent(IDataSession ds, IPaySuperannuationEvent eventToInsert)
        {
            // The base insert runs first, then every line's employee payment line is flagged as
            // liability paid in the same unit of work.
            base.OnInsertEvent(ds, eventToInsert);
            UpdateEmployeePaymentEvent((IUnitOfWork)ds, eventToInsert, true);
        }

        protected override void OnDeleteEvent(IDataSession ds, IPaySuperannuationEvent eventToDelete)
        {
            // Deleting undoes the insert side effect by clearing the flag on the same employee
            // payment lines.
            base.OnDeleteEvent(ds, eventToDelete);
            UpdateEmployeePaymentEvent((IUnitOfWork)ds, eventToDelete, false);
        }

        /// <summary>
        /// Each line carries both the employee payment event id and the line id, and the liability
        /// flag is set per line. An event with no lines changes nothing. The same routine serves
        /// insert and delete.
        /// </summary>
        private void UpdateEmployeePaymentEvent(IUnitOfWork uow, IPaySuperannuationEvent paySuperannuationEvent, bool isLiabilityPaid)
        {
            foreach (var line in paySuperannuationEvent.Lines)
            {
                EmployeePaymentEventService.UpdateLiabilityPaid(uow, line.EmployeePaymentEventId, line.EmployeePaymentEventLineId, isLiabilityPaid);
            }
        }

        /// <summary>
        /// This method and HasEventsReferenceCategoryId return false for every id without any
        /// query.
        /// </summary>
        public override bool HasEventsReferenceJobId(IDataSession ds, int jobId)
        {
            return false;
        }

        public override bool HasEventsReferenceCategoryId(IDataSession ds, int categoryId)
        {
            return false;
        }

        public bool HasReferenceToSuperFund(IDataSession ds, int superFundId)
        {
            var uow = (IUnitOfWork)ds;
            return PaySuperannuationEventRepository.HasReferenceToSuperFund(uow, superFundId);
        }

        public override IPaySuperannuationEvent GetReversal(IPaySuperannuationEvent originalEvent)
        {
            // The duplicate is reversed and returned, and this method makes no change to
            // originalEvent itself.
            var newPaySuperannuationEvent = PaySuperannuationEventRepository.GetDuplicateItem((ISAPIPaySuperannuationEvent)originalEvent);

            newPaySuperannuationEvent.Reverse();
            newPaySuperannuationEvent.ReversedPaySuperannuationEventId = originalEvent.Id; ;

            // The memo uses the EventId and DateOccurred that the duplicate holds after Reverse,
            // with the date in the company file's short date format.
            newPaySuperannuationEvent.Memo = String.Format(Languages.ReversalMemoText, newPaySuperannuationEvent.EventId,
                LocalisationHelper.GetFormattedDateShort(newPaySuperannuationEvent.DateOccurred, CompanyFile.Culture.CultureInfo));

            return newPaySuperannuationEvent;
        }

        protected override IEnumerable<IJournalTransaction> PreviewJournal(IPaySuperannuationEvent paySuperannuationEvent)
        {
            // Preview builds the same transaction as posting, so an event without an account
            // throws here too.
            return new List<IJournalTransaction> { CreateJournalTransaction(paySuperannuationEvent) };
        }

        public IPaySuperannuationEventLine GetNewLine(IEmployeePaymentEvent employeePaymentEvent, IEmployeePaymentEventFinancialLine employeePaymentEventFinancialLine)
        {
            // Authorization runs before the argument checks, so an unauthorized caller sees no
            // argument errors.
            Authorize();

            if (employeePaymentEvent.CardId == null)
            {
                throw new HuxleyApplicationException(ExceptionCodes.ArgumentException, "The card for this employeePaymentEvent is null");
            }

            // The fund comes from the employee's payroll details, not from the payment event; a
            // missing card or a missing fund raises an ArgumentException-coded error and no line
            // is created.
            var employeePayrollDetails = CompanyFile.Application.CreateService<IEmployeePayrollDetailsService>(CompanyFile).GetEmployeePayrollDetailsByEmployee(employeePaymentEvent.CardId.Value);

            if (employeePayrollDetails.SuperannuationFundId == null)
            {
                throw new HuxleyApplicationException(ExceptionCodes.ArgumentException, "The superannuation fund is null");
            }

            return PaySuperannuationEventRepository.GetNewLine(employeePaymentEvent, (ISAPIEmployeePaymentEventFinancialLine)employeePaymentEventFinancialLine, (int)employeePayrollDetails.SuperannuationFundId);
        }        

        private IPaySuperannuationEventRepository PaySuperannuationEventRepository
        {
            get { return (IPaySuperannuationEventRepository)CompanyFile.RepositoryFactory.GetRepository<ISAPIPaySuperannuationEvent>(); }
        }

        protected override ISAPIJournalTransaction CreateJournalTransaction(IPaySuperannuationEvent accountingEvent)
        {
            if (accountingEvent.AccountId == null)
            {
                throw new HuxleyApplicationException(ExceptionCodes.BPAYERSourceUnspecifiedError, "Account is null. Cannot create journal transaction.");
            }

            var journalTransaction = CreateNewJournalTransaction(accountingEvent, SourceJournalType.EventTransaction);
            journalTransaction.EventIdentifier = accountingEvent.EventId;
            journalTransaction.Description = accountingEvent.Memo;

            // Worked example: an event Amount of -250 gives a false flag and a bank line of 250,
            // while an Amount of 0 gives a true flag and a zero line.
            var companyBankAccountId = (int)accountingEvent.AccountId;
            var amount = accountingEvent.Amount;
            // The bank line's flag is set for a zero or positive amount, and CreateJournalLine
            // sets its flag only for a negative one, so event and line amounts of the same sign
            // land on opposite sides.
            var drCr = (amount >= 0);
            amount = Math.Abs(amount);

            var bankLine = JournalServiceInstance.GetNewJournalLine(companyBankAccountId, amount, 0, drCr, null, accountingEvent.Memo);
            JournalServiceInstance.ConsolidateLineIntoTransaction(journalTransaction, bankLine);

            var accountLines = CreatePaySuperannuationEventLineJournalLines(accountingEvent.Lines);
            JournalServiceInstance.ConsolidateLinesIntoTransaction(journalTransaction, accountLines);
            return journalTransaction;
        }

        private IEnumerable<IJournalLine> CreatePaySuperannuationEventLineJournalLines(IEnumerable<IPaySuperannuationEventLine> lines)
        {
            var newLines = new List<IJournalLine>();
            // Select is lazy, so the lines are built only when the journal service enumerates them
            // while filling newLines.
            var journalLines = lines.Select(l => CreateJournalLine(l));
            JournalServiceInstance.ConsolidateLinesIntoJournalLines(newLines, journalLines);
            return newLines;
        }

        private IJournalLine CreateJournalLine(IPaySuperannuationEventLine accountingEventLine)
        {
            decimal amount = accountingEventLine.Amount;
            // Worked example: a line Amount of 120 gives a false flag and a journal amount of 120,
            // and -30 gives a true flag and 30.
            var drCr = !(accountingEventLine.Amount >= 0);
            amount = Math.Abs(amount);
            return CreateNewJournalLine(accountingEventLine.AccountId, null, string.Empty, amount, 0, drCr);

        }

        protected ISAPIPaySuperannuationEventService SuperannuationEventService
        {
            get { return CompanyFile.Application.CreateService<ISAPIPaySuperannuationEventService>(CompanyFile); }
        }

        private IEnumerable<IValidationResult> ValidateEvent(IDataSession dc, IPaySuperannuationEvent paySuperannuationEvent)
        {
            var validationResults = new List<IValidationResult>();
            validationResults.AddRange(SuperannuationEventService.Validate(paySuperannuationEvent));

            foreach (var line in paySuperannuationEvent.Lines)
            {
                if (!(line is IPaySuperannuationEvent))
                {
                    validationResults.Add(new VALNEVIK.Huxley.ValidationFramework.ValidationResult() { BusinessObject = paySuperannuationEvent, PropertyName = "Lines", Code = VALNEVIK.Huxley.ValidationFramework.ValidationCodes.InvalidLine, Severity = Severity.Error });
                }
            }

            return validationResults;
        }        
    }
}
