using System;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.BusinessLayer.API;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.Services.API;
using VALNEVIK.Huxley.Services.API.EventManagement;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.Services.Accounting.Core;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.Services.API.Events;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.Utilities;
using IValidationResult = VALNEVIK.Huxley.API.Core.Validation.IValidationResult;

namespace VALNEVIK.Huxley.Services.Accounting.EventManagement
{
    /// <summary>
    /// Base class for EventManagement services. It provides common functionality for concrete event-management-based services
    /// </summary>
    /// <typeparam name="TIEvent">The type of event that this service manages</typeparam>
    /// <typeparam name="TINTEvent">The type of internal event that this service manages</typeparam>
    public abstract partial class BaseTransferEventManagementService<TIEvent, TINTEvent> :
        EventManagementServiceBase<TIEvent, TINTEvent>,
        ISAPIBaseTransferEventManagementService<TIEvent>
        where TIEvent : class, IBaseTransferEvent
        where TINTEvent : TIEvent, ICloneable<TINTEvent>, ISAPIBaseTransferEvent
    {
        protected BaseTransferEventManagementService(ICompanyFile companyFile)
            : base(companyFile)
        {

        }

        /// <summary>
        /// Called when an update event occurs.
        /// </summary>
        /// <param name="ds">The <see cref="T:VALNEVIK.Huxley.API.Core.IDataSession"/> object used to access the data.</param>
        /// <param name="editedEvent">The event that has been edited.</param>
        protected override void OnUpdateEvent(IDataSession ds, TIEvent editedEvent)
        {
            base.OnUpdateEvent(ds, editedEvent);

            UpdateCardInformation(ds, editedEvent);
        }



        /// <summary>
        /// Called when an insert event occurs.
        /// </summary>
        /// <param name="ds">The <see cref="T:VALNEVIK.Huxley.API.Core.IDataSession"/> object used to access the data.</param>
        /// <param name="eventToInsert">The event that will be inserted.</param>
        protected override void OnInsertEvent(IDataSession ds, TIEvent eventToInsert)
        {
            base.OnInsertEvent(ds, eventToInsert);

            UpdateCardInformation(ds, eventToInsert);
        }

        /// <summary>
        /// Method to perform all the operations required for card or card pack related functionalities
        /// </summary>
        /// <param name="dataSession"> The <see cref="T:VALNEVIK.Huxley.API.Core.IDataSession"/> object used to access the data.</param>
        /// <param name="accountingEvent">Business event that has to be processed</param>
        protected virtual void UpdateCardInformation(IDataSession dataSession, TIEvent accountingEvent)
        {
        }

        /// <summary>
        /// Creates a journal transaction for date-based creditors transactions (such as invoices and credits).
        /// </summary>
        /// <param name="businessEvent">The business event.</param>
        /// <param name="journalType">Type of journal to create.</param>
        /// <param name="financeLines">The lines from the business event.</param>
        /// <param name="isCredit">Whether the event is a credit-based event.</param>
        /// <returns>The journal.</returns>
        protected ISAPIJournalTransaction CreateJournalTransaction(
            TIEvent businessEvent, SourceJournalType journalType, IEnumerable<IFinanceLine> financeLines, bool isCredit, bool consolidateLines
            )
        {
            // Header fields are copied from the event before lines are added, so every line
            // belongs to a journal that already carries the currency.
            var journal = CreateNewJournalTransaction(businessEvent, journalType);

            journal.EventIdentifier = businessEvent.EventId;
            journal.Description = businessEvent.Memo;
            journal.ForeignCurrencyId = businessEvent.ForeignCurrencyId;
            journal.ForeignCurrencyCode = businessEvent.ForeignCurrencyCode;

            AddJournalLines(businessEvent, journal, isCredit, financeLines, consolidateLines);

            //For cases where debit and credit lines are not equal we don't want to consolidate
            if (journal.JournalLines.Any() == false && financeLines.Any() == true && consolidateLines == true)
            {
                //So, Re-calling the same method except setting the consolidateLines value to false.
                AddJournalLines(businessEvent, journal, isCredit, financeLines, false);
            }    

            return journal;
        }

        /// <summary>
        /// Adds lines to a journal which belong to a business event
        /// </summary>
        /// <param name="businessEvent">The business event.</param>
        /// <param name="journalTransaction">The journal transaction to add the lines to.</param>
        /// <param name="isCredit">Whether the lines are credit lines.</param>
        /// <param name="financeLines">Finance lines to make the journal lines from.</param>
        /// <param name="consolidate">A boolean indicating whether or not the journal lines should be consolidated.</param>
        protected virtual void AddJournalLines(TIEvent businessEvent, ISAPIJournalTransaction journalTransaction, bool isCredit, IEnumerable<IFinanceLine> financeLines, bool consolidate)
        {
            //we don't need a journal line added to the GST accounts for 0 dollar transactions
            var businessEventAmountIsZero = businessEvent.Amount.Value == 0.00M
                                            && financeLines.All(e => e.Amount.Value == 0.00M);

            // Adds the event's own line on its account when the amount is non-zero, or when the
            // event and every finance line are all zero, so a zero-value event still produces a
            // line.
            if (businessEvent.AccountId != null && ((businessEvent).Amount.Value != 0 || businessEventAmountIsZero))
            {
                // Journal amounts are always stored positive; the sign is carried by IsCredit
                // instead.
                decimal lineAmount = Math.Abs(businessEvent.Amount.Value);
                var foreignAmount = 0.00M;
                if (businessEvent.AmountForeign.HasValue)
                {
                    foreignAmount = Math.Abs(businessEvent.AmountForeign.Value);
                }
                // A negative event amount flips the side, so a refund-style event of -50 with
                // isCredit true posts a debit of 50 rather than a credit of -50.
                bool lineIsCredit = businessEvent.Amount.Value >= 0.00M ? isCredit : !isCredit;

                var newJournalLine = JournalServiceInstance.GetNewJournalLine();
                journalTransaction.JournalLines.Add(newJournalLine);
                SetJournalLine(newJournalLine, lineAmount, lineIsCredit, businessEvent.AccountId.Value, null, string.Empty, foreignAmount);
            }

            // Finance lines go on the opposite side to the event line, so together they balance
            // against it.
            CreateJournalLinesForFinancialLines(journalTransaction, financeLines, businessEvent.AccountId, isCredit);
            // Gain/loss lines are added after the event and finance lines so that consolidation
            // below also covers them.
            CreateGainLossJournalLinesIfRequired(journalTransaction, financeLines, businessEvent);

            // if need to be consolidated
            if (consolidate)
            {
                // consolidate the lines wherever possible
                JournalServiceInstance.ConsolidateLinesInTransaction(journalTransaction);
            }
        }

        /// <summary>
        /// Creates extra gain and loss journal lines if necessary and then consolidates all lines.
        /// </summary>
        /// <param name="journalTransaction">The journal transaction.</param>
        /// <param name="financeLines">The financial lines.</param>
        /// <param name="businessEvent">The business event.</param>
        private void CreateGainLossJournalLinesIfRequired(IJournalTransaction journalTransaction, IEnumerable<IFinanceLine> financeLines, TIEvent businessEvent)
        {
            // Exchange gain/loss only applies to foreign-currency events; local-currency events
            // add nothing.
            if (!businessEvent.ForeignCurrencyId.HasValue)
            {
                return;
            }

            // The pairs are built in a separate transaction so they can be consolidated among
            // themselves without touching the main lines, then appended.
            var gainLossTransaction = CreateNewJournalTransaction(businessEvent, journalTransaction.JournalType);

            // Lines with a null or zero gain/loss are skipped, since they would yield empty pairs.
            foreach (var gainLossProvider in financeLines.OfType<IGainLossInfoProvider>().Where(a => a.GainLossAmount != null && a.GainLossAmount != 0m).ToList())
            {
                var financeLine = gainLossProvider as IFinanceLine;
                // Each pair needs both accounts; a missing one would leave the journal unbalanced,
                // so it fails instead.
                if (gainLossProvider.GainLossAccountId == null || financeLine.AccountId == null)
                {
                    throw new HuxleyDataException(ExceptionCodes.NoAccountInBalancedJournalTransaction);
                }

                // A positive gain/loss credits the gain/loss account and debits the line's
                // account; a negative one, for example -12, swaps the sides and posts 12 on each.
                var isCredit = gainLossProvider.GainLossAmount > 0;
                var gainLossAmount = isCredit
                    ? gainLossProvider.GainLossAmount.GetValueOrDefault()
                    : -gainLossProvider.GainLossAmount.GetValueOrDefault();

                var firstGainLossJournalLine = JournalServiceInstance.GetNewJournalLine();
                gainLossTransaction.JournalLines.Add(firstGainLossJournalLine);
                SetJournalLine(firstGainLossJournalLine,
                    gainLossAmount,
                    isCredit,
                    gainLossProvider.GainLossAccountId.Value,
                    null,
                    string.Empty);

                var secondGainLossJournalLine = JournalServiceInstance.GetNewJournalLine();
                gainLossTransaction.JournalLines.Add(secondGainLossJournalLine);
                SetJournalLine(secondGainLossJournalLine,
                    gainLossAmount,
                    !isCredit,
                    financeLine.AccountId.Value,
                    null,
                    string.Empty);
            }

            JournalServiceInstance.ConsolidateLinesInTransaction(gainLossTransaction);
            journalTransaction.JournalLines.AddRange(gainLossTransaction.JournalLines);
        }

        /// <summary>
        /// Creates the accounting journal lines for all of the business event's line amounts.
        /// </summary>
        /// <param name="journalTransaction">The journal transaction.</param>
        /// <param name="financeLines">The finance lines to create the journal lines from.</param>
        /// <param name="accountId">The account ID.</param>
        /// <param name="isCredit">
        /// A boolean indicating whether or not the lines IsCredit property should be set to true for positive transactions.
        /// </param>
        private void CreateJournalLinesForFinancialLines(IJournalTransaction journalTransaction, IEnumerable<IFinanceLine> financeLines, int? accountId, bool isCredit)
        {
            foreach (var businessEventLine in financeLines)
            {
                decimal lineAmount = businessEventLine.Amount.Value;
                decimal foreignAmount = 0.00M;
                if (businessEventLine.AmountForeign.HasValue)
                {
                    foreignAmount = businessEventLine.AmountForeign.Value;
                }
                // Finance lines start on the side opposite the event line.
                var lineIsCredit = isCredit == false;

                // A line with no account is tolerated only when its amount is zero; a non-zero
                // amount there cannot be posted.
                if (businessEventLine.AccountId.HasValue == false)
                {
                    if (lineAmount != decimal.Zero)
                    {
                        throw new HuxleyDataException(ExceptionCodes.NoAccountInBalancedJournalTransaction);
                    }

                    continue;
                }

                // A negative line is made positive and moved to the other side, so -30 on a debit
                // line becomes a credit of 30; the foreign amount is negated with it to keep the
                // same sign as the local amount.
                if (lineAmount < 0)
                {
                    lineAmount = -lineAmount;
                    foreignAmount = -foreignAmount;
                    lineIsCredit = !lineIsCredit;
                }

                var newJournalLine = JournalServiceInstance.GetNewJournalLine();
                journalTransaction.JournalLines.Add(newJournalLine);
                SetJournalLine(newJournalLine, lineAmount, lineIsCredit, businessEventLine.AccountId.Value, businessEventLine.JobId, businessEventLine.Description, foreignAmount);
                SetUnitCountInJournalLine(newJournalLine, businessEventLine);

            }
            // Tax lines use the same side as the finance lines, !isCredit, and go after them.
            AddTaxComponentJournalLines(journalTransaction, financeLines, !isCredit, accountId);
        }

        /// <summary>
        /// Sets the value of UnitCount in the journal line.
        /// </summary>
        /// <param name="journalLine">The journal line.</param>
        /// <param name="financeLine">The corresponding finance line.</param>
        protected virtual void SetUnitCountInJournalLine(IJournalLine journalLine, IFinanceLine financeLine)
        {
        }


        /// <summary>
        /// Every field is overwritten, so a reused line keeps nothing from before; the foreign
        /// amount is 0 when not given.
        /// </summary>
        protected static void SetJournalLine(IJournalLine journalLine, decimal lineAmount, bool lineIsCredit, int accountId, int? jobId, string description, decimal amountForeign = 0.00M)
        {
            journalLine.Amount.Value = lineAmount;
            journalLine.IsCredit = lineIsCredit;
            journalLine.AccountId = accountId;
            journalLine.JobId = jobId;
            journalLine.Description = description;
            journalLine.AmountForeign = amountForeign;
        }

        private static bool BalancedJournalTransactionUsesSameAccount(IEnumerable<IJournalLine> journalLines)
        {
            if (journalLines.Count() == 2)
            {
                if (journalLines.First().AccountId == journalLines.Last().AccountId &&
                    journalLines.First().Amount.ValueInLocalCurrency == journalLines.Last().Amount.ValueInLocalCurrency)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Defaults to consolidating lines.
        /// </summary>
        protected ISAPIJournalTransaction CreateJournalTransaction(
               TIEvent businessEvent, SourceJournalType journalType, IEnumerable<IFinanceLine> financeLines, bool isCredit)
        {
            return CreateJournalTransaction(businessEvent, journalType, financeLines, isCredit, true);
        }

        private ITaxCodeRepository TaxCodeRepository
        {
            get
            {
                return (ITaxCodeRepository)CompanyFile.RepositoryFactory.GetRepository<ISAPITaxCode>();
            }
        }


        #region ISAPIBaseTransferEventManagementService

        /// <summary>
        /// Adds to the allocated amount of the event with this id; a negative amount reduces it.
        /// </summary>
        public void AddAllocatedAmount(IDataSession dataSession, int eventId, decimal amount)
        {
            var releivingEvent = (ISAPIBaseTransferEvent)GetItemById(dataSession, eventId);
            releivingEvent.AllocatedAmount.Value += amount;
        }

        #endregion

        #region IEventManagementServiceBase

        public override bool EstablishIsFinanciallyEditable(IDataSession ds, TIEvent evt, bool? isIncludedInBankDeposit)
        {
            return true;
        }

        public override bool EstablishIsFinanciallyDeletable(IDataSession ds, TIEvent evt)
        {
            return true;
        }
        #endregion

        #region Core utility functions specific to SAPI EventManagement bases


        protected IList<IValidationResult> CheckAndVerifyNonFinancialFieldValidations(IList<IValidationResult> validationResultDelta, List<string> nonFinancialFields, List<string> financialFields, IVerifiableProperty itemToUpdate)
        {
            // A max-length failure is dropped only when the dirty fields are all non-financial, so
            // text-only edits on existing records are still saved; only the first such result is
            // removed.
            if (validationResultDelta.Any(c => c.Code == VALNEVIK.Huxley.ValidationFramework.ValidationCodes.ValueOverMaxLength) && (itemToUpdate.AreThesePropertiesDirty(nonFinancialFields) && !itemToUpdate.AreThesePropertiesDirty(financialFields)))
            {
                var validationResult = validationResultDelta.First(vr => vr.Code == VALNEVIK.Huxley.ValidationFramework.ValidationCodes.ValueOverMaxLength);
                validationResultDelta.Remove(validationResult);
            }
            return validationResultDelta;
        }
        #endregion


    }
}
