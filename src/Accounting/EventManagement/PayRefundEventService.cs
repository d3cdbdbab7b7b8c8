/*
 * Records refunds paid out against sales and keeps the related sale allocations, card balances and
 * identifier sequences in step with them. On insert it defaults the refund source and allocates
 * gains or losses on the lines. It then posts through the base class, reduces each referenced
 * sale's outstanding allocation, adjusts the card's balance and history, and may write a contact
 * log entry. Deletion reverses the card balance and sale allocations and clears reversal links
 * that point at the event. Event identifiers are assigned before insert validation, and deposit
 * state and linked sub-transactions decide whether an event may be edited or deleted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API.Services.Accounting;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.ValidationFramework;
using BLL = VALNEVIK.Huxley.BusinessLayer;
using BLU = VALNEVIK.Huxley.BusinessLayer.Utilities;
using DB = VALNEVIK.Huxley.DataAccessLayer;
using SAPIE = VALNEVIK.Huxley.Services.API.Events;
using APIS = VALNEVIK.Huxley.API.Services.Accounting;
using SAPIES = VALNEVIK.Huxley.Services.API.EntityServices;
using APIE = VALNEVIK.Huxley.API.Entities.Events;

namespace VALNEVIK.Huxley.Services.Accounting.EventManagement
{
    using API = VALNEVIK.Huxley.API;

    /// <summary>
    /// Typed on both the public refund interface and the SAPI refund interface; the SAPI interface
    /// is also the key used to resolve the repository, and several members cast events between the
    /// two.
    /// </summary>
    [BLL.Framework.Core.RegisterProfiledType(typeof(APIS.IPayRefundEventService))]
    [ServiceModel.EndpointContract(typeof(APIS.IIntPayRefundEventService))]
    public class PayRefundEventService : BaseTransferEventManagementService<API.Entities.Events.IPayRefundEvent, SAPIE.ISAPIPayRefundEvent>,
        SAPIES.ISAPIPayRefundEventService
    {
        #region constructors

        public PayRefundEventService(API.Core.ICompanyFile cf) : base(cf) { }

        #endregion

        /// <summary>
        /// Resolved from the factory on each access rather than cached, keyed by the SAPI refund
        /// interface and cast to the refund repository type.
        /// </summary>
        private IPayRefundEventRepository PayRefundEventRepository
        {
            get { return (IPayRefundEventRepository)CompanyFile.RepositoryFactory.GetRepository<SAPIE.ISAPIPayRefundEvent>(); }
        }

        public API.Entities.Lines.IPayRefundForSaleEventLine GetNewLine()
        {
            // Authorization is checked before a blank line is handed out.
            Authorize();
            return PayRefundEventRepository.GetNewLine();
        }

        #region accounting

        protected override ISAPIJournalTransaction CreateJournalTransaction(API.Entities.Events.IPayRefundEvent accountingEvent)
        {
            // Posts to the AR source journal; OfType keeps only lines implementing the
            // finance-line interface, so any other lines contribute nothing to the transaction.
            return CreateJournalTransaction(accountingEvent, API.Entities.SourceJournalType.AR, accountingEvent.Lines.OfType<BLL.API.IFinanceLine>(), true);
        }

        protected override IEnumerable<API.Entities.IJournalTransaction> PreviewJournal(API.Entities.Events.IPayRefundEvent accountingEvent)
        {
            // The preview works on a clone so that the gain/loss allocation below is applied to
            // the copy rather than to the event passed in, and the copy is what the base preview
            // journals.
            var cloned = ((API.Core.ICloneable<SAPIE.ISAPIPayRefundEvent>)(SAPIE.ISAPIPayRefundEvent)accountingEvent).Clone();

            // The clone is cast to the concrete PayRefundEvent; the allocator works on the
            // concrete event and line types listed in the generic arguments.
            new BLU.GainOrLossAllocator(CompanyFile)
                .ProcessSalesGainOrLoss<APIE.IPayRefundEvent, PayRefundEvent, SAPIE.ISAPIPayRefundEvent,
                    API.Entities.Lines.IPayRefundForSaleEventLine, PayRefundForSaleEventLine, SAPIE.ISAPIPayRefundForSaleEventLine, PayRefundForSaleEventLine>(cloned as PayRefundEvent);

            return base.PreviewJournal(cloned);
        }

        protected override void OnInsertEvent(API.Core.IDataSession ds, API.Entities.Events.IPayRefundEvent paymentEvent)
        {
            // A null source and MoneyRefund both end as MoneyRefund; any other source is left as
            // supplied.
            if (paymentEvent.RefundSource == null || paymentEvent.RefundSource == API.Enums.TransactionSourceOption.MoneyRefund)
                paymentEvent.RefundSource = API.Enums.TransactionSourceOption.MoneyRefund;

            // Gain/loss is allocated before the base insert and before the sale and card updates
            // below, because those updates add each line's GainLossAmount to its Amount.
            new BLU.GainOrLossAllocator(CompanyFile)
                .ProcessSalesGainOrLoss<APIE.IPayRefundEvent, PayRefundEvent, SAPIE.ISAPIPayRefundEvent,
                    API.Entities.Lines.IPayRefundForSaleEventLine, PayRefundForSaleEventLine, SAPIE.ISAPIPayRefundForSaleEventLine, PayRefundForSaleEventLine>(paymentEvent as PayRefundEvent);

            base.OnInsertEvent(ds, paymentEvent);

            ////4. update card balances
            ApplyRefunds(ds, paymentEvent); //this will update all the appropriate records

            // Only events tied to a card update its balance and payment history; events without a
            // card skip both steps.
            if (paymentEvent.CardId.HasValue)
            {
                UpdateCardBalance(ds, paymentEvent.CardId.Value, paymentEvent, false);
                UpdateCardHistory(ds, paymentEvent.CardId.Value, paymentEvent);
            }

            // Logged last, after the balances have been updated for the same event.
            AddContactLogForEveryCheque(ds, paymentEvent);
        }

        /// <summary>
        /// Edits leave sale allocations and card balances as they are; only insert and delete
        /// adjust them.
        /// </summary>
        protected override void OnUpdateEvent(API.Core.IDataSession ds, API.Entities.Events.IPayRefundEvent editedEvent)
        {
            //do nothing
        }

        private void AddContactLogForEveryCheque(API.Core.IDataSession ds, API.Entities.Events.IPayRefundEvent paymentEvent)
        {
            // Returns early for events without a card or when the company's AutoLogForCheques
            // preference is off; it does not look at how the refund was paid.
            if (!paymentEvent.CardId.HasValue)
                return;
            if (!((API.Entities.IIntCompanyPreferences)CompanyFile.Application.CreateService<API.Services.Core.ICompanyPreferencesService>(CompanyFile).GetPreferences()).AutoLogForCheques)
                return;

            var contactLogService = CompanyFile.Application.CreateService<SAPIES.ISAPIContactLogService>(CompanyFile);
            API.Entities.IContactLog log = contactLogService.GetNewItem(ds, paymentEvent.CardId.Value);
            log.ContactDate = paymentEvent.DateOccurred;
            // Amount must have a value here; "C" formats it with the current culture's currency
            // symbol and decimal places.
            var amount = paymentEvent.Amount.Value.ToString("C");
            log.Notes = string.Format("Paid {0}; ID No. {1}", amount, paymentEvent.EventId);
            contactLogService.InsertItem(ds, log, true);
        }

        private void UpdateCardHistory(API.Core.IDataSession ds, int cardId, API.Entities.Events.IPayRefundEvent paymentEvent)
        {
            Application.CreateService<SAPIES.ISAPICardBalanceAndHistoryService>(CompanyFile)
                .UpdateCardPaymentHistory(ds, cardId, paymentEvent);
        }

        private void UpdateCardBalance(API.Core.IDataSession ds, int cardId, API.Entities.Events.IPayRefundEvent paymentEvent, bool isDelete)
        {
            // amT totals local amounts including gain/loss and amF totals foreign amounts.
            // Example: lines of 100 with gain 5 and 50 with none give amT 155, which becomes -155
            // when isDelete is true.
            decimal amT = 0;
            decimal amF = 0;

            SAPIES.ISAPICardBalanceAndHistoryService cardBalanceHistoryService = Application.CreateService<SAPIES.ISAPICardBalanceAndHistoryService>(CompanyFile);

            //do for each sale in payment event
            foreach (var line in paymentEvent.Lines)
            {
                // Null lines contribute nothing to either total.
                if (line == null) continue;

                amT += (line.Amount.Value + line.GainLossAmount.GetValueOrDefault());
                amF += line.AmountForeign.GetValueOrDefault();
            }

            amT = isDelete ? -amT : amT;
            cardBalanceHistoryService.UpdateCardBalance(ds, cardId, amT);

            // The foreign balance is updated only for events in a foreign currency, and it
            // receives both the local and the foreign totals with the same sign.
            if (paymentEvent.ForeignCurrencyId.HasValue)
            {
                amF = isDelete ? -amF : amF;
                cardBalanceHistoryService.UpdateCardBalanceForeign(ds, cardId, paymentEvent.ForeignCurrencyId.Value, amT, amF);
            }
        }

        private void UpdateCardBalanceForeign(API.Core.IDataSession ds, int cardId, int currencyId, decimal amount, decimal amountForeign)
        {
            Application.CreateService<SAPIES.ISAPICardBalanceAndHistoryService>(CompanyFile)
                .UpdateCardBalanceForeign(ds, cardId, currencyId, amount, amountForeign);
        }
        #endregion

        #region application/reversal of refund
        private void ApplyRefunds(API.Core.IDataSession ds, API.Entities.Events.IPayRefundEvent paymentEvent)
        {
            // Each line is applied as a new refund (isDeleted false), which reduces the sale's
            // allocation.
            foreach (API.Entities.Lines.IPayRefundForSaleEventLine pl in paymentEvent.Lines)
                ApplyRefund(ds, paymentEvent.DateOccurred, pl, false);
        }

        private void ApplyDeleteRefunds(API.Core.IDataSession ds, API.Entities.Events.IPayRefundEvent paymentEvent)
        {
            // Mirror of ApplyRefunds with isDeleted true, restoring what the insert took off each
            // sale.
            foreach (API.Entities.Lines.IPayRefundForSaleEventLine pl in paymentEvent.Lines)
                ApplyRefund(ds, paymentEvent.DateOccurred, pl, true);
        }

        private void ApplyRefund(API.Core.IDataSession ds, DateTime dateOccurred, API.Entities.Lines.IPayRefundForSaleEventLine paymentLine,
            bool isDeleted)
        {
            var sLine = paymentLine as API.Entities.Lines.IPayRefundForSaleEventLine;
            // Null lines are skipped.
            if (sLine != null)
                ApplyRefundForSale(ds, dateOccurred, sLine, isDeleted);
        }

        private void ApplyRefundForSale(API.Core.IDataSession ds, DateTime dateOccurred, API.Entities.Lines.IPayRefundForSaleEventLine paymentLine,
            bool isDeleted)
        {
            var saleEventService = (SAPIES.ISAPISaleEventService)CompanyFile.Application.CreateService<APIS.ISaleEventService>(CompanyFile);
            // The adjustment includes gain/loss and a missing foreign amount counts as 0. Example:
            // Amount 100 with GainLoss 5 adds -105 to the sale's allocation on insert and +105 on
            // delete.
            decimal adjustment = paymentLine.Amount.Value + paymentLine.GainLossAmount.GetValueOrDefault(0);
            decimal? adjustmentForeign = paymentLine.AmountForeign.GetValueOrDefault();

            if(!isDeleted)
            {
                adjustment = -adjustment;
                adjustmentForeign = -adjustmentForeign;
            }

            // Add sale allocation
            saleEventService.AddAllocationAmount(ds, paymentLine.SaleEventId.Value, adjustment, adjustmentForeign);

            // After the allocation changes, the sale's closed date is recalculated with the
            // credit-sale rule on insert and the deleted-payment rule on delete.
            if(!isDeleted)
                saleEventService.SetDateClosedForCreditSale(ds, paymentLine.SaleEventId.Value);
            else
                saleEventService.SetDateClosedForDeletedPayment(ds, paymentLine.SaleEventId.Value);
        }
        #endregion

        public override API.Entities.Events.IPayRefundEvent GetReversal(API.Entities.Events.IPayRefundEvent originalEvent)
        {
            // The duplicate is reversed and linked to the original through
            // ReversedPayRefundEventId. EventId is cleared so GetNextEventId draws from the
            // reversal sequence at insert. IsDeposited is reset so the copy starts outside any
            // deposit.
            var reversedevent = PayRefundEventRepository.GetDuplicateItem((SAPIE.ISAPIPayRefundEvent)originalEvent);
            reversedevent.Reverse();
            reversedevent.ReversedPayRefundEventId = ((API.Core.IEntity)originalEvent).Id;
            reversedevent.EventId = null;
            reversedevent.IsDeposited = false;
            return reversedevent;
        }

        public override bool HasEventsReferenceJobId(API.Core.IDataSession ds, int jobId)
        {
            // True when at least one refund references the job.
            return PayRefundEventRepository.GetPayRefundByJobIdCount((BLL.Core.IUnitOfWork)ds, jobId) > 0;
        }

        public override void RemoveJobReferencedByEvents(API.Core.IDataSession ds, int jobId)
        {
            // Only lines whose JobId matches are cleared; other lines keep their jobs, and each
            // event is then saved through UpdateItem.
            foreach (var payRefundEvent in PayRefundEventRepository.GetPayRefundByJobId((BLL.Core.IUnitOfWork)ds, jobId))
            {
                foreach (var refundEventLine in ((API.Entities.Events.IPayRefundEvent)payRefundEvent).Lines)
                    if (refundEventLine.JobId == jobId)
                        refundEventLine.JobId = null;
                UpdateItem(ds, payRefundEvent, false);
            }
        }

        public override bool HasEventsReferenceCategoryId(API.Core.IDataSession ds, int categoryId)
        {
            return PayRefundEventRepository.GetPayRefundByCategoryIdCount((BLL.Core.IUnitOfWork)ds, categoryId) > 0;
        }

        public override void RemoveCategoryReferencedByEvents(API.Core.IDataSession ds, int categoryId)
        {
            // The category sits on the event itself; it is cleared and saved without running
            // validation.
            foreach (var payRefundEvent in PayRefundEventRepository.GetPayRefundByCategoryId((BLL.Core.IUnitOfWork)ds, categoryId))
            {
                payRefundEvent.CategoryId = null;
                UpdateItemWithNoValidation(ds, payRefundEvent);
            }
        }

        protected override void OnDeleteEvent(API.Core.IDataSession ds, API.Entities.Events.IPayRefundEvent eventToDelete)
        {
            // The base delete runs first, then the card balance is reversed (history is not
            // touched here, unlike on insert), the sale allocations are restored and reversal
            // links to this event are removed.
            base.OnDeleteEvent(ds, eventToDelete);

            if (eventToDelete.CardId.HasValue)
                UpdateCardBalance(ds, eventToDelete.CardId.Value, eventToDelete, true);

            ApplyDeleteRefunds(ds, eventToDelete);
            RemoveReversalReferenceToEvent(ds, eventToDelete);
        }

        private void RemoveReversalReferenceToEvent(API.Core.IDataSession ds, API.Entities.Events.IPayRefundEvent eventToDelete)
        {
            PayRefundEventRepository.RemoveReversalReferenceToEvent((BLL.Core.IUnitOfWork)ds, eventToDelete.Id);
        }

        public string GetNextEventId(int accountId)
        {
            // Reads the next formatted identifier for the account's sequence in its own session,
            // which is disposed before the value is returned.
            using (var ds = CompanyFile.GetSummaryDataSession(true))
            {
                return CompanyFile.Application.CreateService<ISAPIAccountIdentifierSequenceService>(CompanyFile).GetNextFormattedValue(ds, accountId);
            }
        }

        public string GetNextReversalEventId()
        {
            // Reversals use a separate company-wide sequence rather than the per-account one.
            return GetSequenceNumber(API.Enums.IdentifierSequenceEventType.PayRefundReversal);
        }

        private string GetSequenceNumber(API.Enums.IdentifierSequenceEventType eventType)
        {
            using (var ds = CompanyFile.GetSummaryDataSession(true))
            {
                return CompanyFile.Application.CreateService<ISAPIIdentifierSequenceService>(CompanyFile)
                    .GetNextFormattedValue(ds, eventType);
            }
        }

        /// <summary>
        /// With an empty EventId, a reversal takes the next value from the reversal sequence,
        /// otherwise an event with an account takes its account's next value, and one with neither
        /// stays empty. A numeric manual entry such as "1050" on an account is written to that
        /// account's sequence and EventId becomes the value returned. Non-numeric entries are kept
        /// unchanged.
        /// </summary>
        private void GetNextEventId(API.Core.IDataSession ds, API.Entities.Events.IPayRefundEvent item)
        {
            if (string.IsNullOrEmpty(item.EventId))
            {
                if (item.ReversedPayRefundEventId.HasValue)
                {
                    if (string.IsNullOrEmpty(item.EventId))
                    {
                        var si = CompanyFile.Application.CreateService<ISAPIIdentifierSequenceService>(CompanyFile);
                        item.EventId = si.IncrementAndReturnFormattedValue(ds, API.Enums.IdentifierSequenceEventType.PayRefundReversal);
                    }
                }
                else if (item.AccountId.HasValue)
                {
                    var si = CompanyFile.Application.CreateService<ISAPIAccountIdentifierSequenceService>(CompanyFile);
                    item.EventId = si.IncrementAndReturnFormattedValue(ds, item.AccountId.Value);
                }
            }
            else
            {
                // store manual entry so identifier can still be auto-generated
                int id;
                if (int.TryParse(item.EventId, out id))
                {
                    if (item.AccountId.HasValue)
                    {
                        var si = CompanyFile.Application.CreateService<ISAPIAccountIdentifierSequenceService>(CompanyFile);
                        item.EventId = si.SetSequenceValue(ds, item.AccountId.Value, id);
                    }

                }
            }

        }

        protected override void OnBeforeInsertValidation(API.Core.IDataSession ds, API.Entities.Events.IPayRefundEvent item)
        {
            // Identifiers are assigned before insert validation so that validation sees the final
            // EventId.
            GetNextEventId(ds, item);
        }

        /// <summary>
        /// Both repositories are resolved on each access; the cash receipt repository also answers
        /// the deposit check for refunds.
        /// </summary>
        private ICashReceiptEventRepository CashReceiptEventRepository { get { return (ICashReceiptEventRepository)CompanyFile.RepositoryFactory.GetRepository<SAPIE.ISAPICashReceiptEvent>(); } }
        private ICashPaymentEventRepository CashPaymentEventRepository { get { return (ICashPaymentEventRepository)CompanyFile.RepositoryFactory.GetRepository<SAPIE.ISAPICashPaymentEvent>(); } }

        public override bool EstablishIsFinanciallyEditable(API.Core.IDataSession ds, API.Entities.Events.IPayRefundEvent evt, bool? isIncludedInBankDeposit)
        {
            // check if base is editable
            if (!base.EstablishIsFinanciallyEditable(ds, evt, isIncludedInBankDeposit))
                return false;

            // When the caller already knows the deposit state, it is used directly without a
            // repository lookup. This returns true only when the event is not included in a
            // deposit, the same as the lookup's rule.
            if (isIncludedInBankDeposit.HasValue)
                return !isIncludedInBankDeposit.Value;

            // only allow editing if it has not been deposited
            return evt.IsNew || !CashReceiptEventRepository.IsIncludedInBankDeposit((BLL.Core.IUnitOfWork)ds, (SAPIE.ISAPIPayRefundEvent)evt);
        }

        /// <summary>
        /// Same rule as for editing, but there is no caller-supplied deposit flag, so saved events
        /// always go through the repository lookup.
        /// </summary>
        public override bool EstablishIsFinanciallyDeletable(API.Core.IDataSession ds, API.Entities.Events.IPayRefundEvent evt)
        {
            // check if base is editable
            if (!base.EstablishIsFinanciallyDeletable(ds, evt))
                return false;

            // only allow deleting if it has not been deposited
            return evt.IsNew || !CashReceiptEventRepository.IsIncludedInBankDeposit((BLL.Core.IUnitOfWork)ds, (SAPIE.ISAPIPayRefundEvent)evt);
        }

        protected override IEnumerable<IValidationResult> PerformDeleteValidation(API.Core.IDataSession ds, API.Entities.Events.IPayRefundEvent itemToDelete)
        {
            // Materialized to a list so the deletion error below can be appended to the base
            // results.
            var validationResults = base.PerformDeleteValidation(ds, itemToDelete).ToList();

            // one refund to many events, unlike payments where it's many to one
            if (AnyEventsLinkedToRefundEvent(ds, itemToDelete))
                validationResults.Add(new ValidationResult { BusinessObject = itemToDelete, Code = ValidationCodes.CannotDeleteEventItem, Severity = Severity.Error });

            return validationResults;
        }

        private bool AnyEventsLinkedToRefundEvent(API.Core.IDataSession ds, API.Entities.Events.IPayRefundEvent refundEvent)
        {
            // sub transactions
            if (CashReceiptEventRepository.HasAnySubTransactionsForRefund((BLL.Core.IUnitOfWork)ds, refundEvent.Id))
                return true;

            if (CashPaymentEventRepository.HasAnySubTransactionsForRefund((BLL.Core.IUnitOfWork)ds, refundEvent.Id))
                return true;

            return false;
        }

        protected override IEnumerable<IValidationResult> PerformInsertValidation(API.Core.IDataSession ds, API.Entities.Events.IPayRefundEvent itemToInsert)
        {
            // A null result from the base is replaced with an empty list so line errors can still
            // be added.
            var list = (IList<IValidationResult>)base.PerformInsertValidation(ds, itemToInsert) ?? new List<IValidationResult>();

            // check if the sale for the line exists
            var saleEventService = Application.CreateService<SAPIES.ISAPISaleEventService>(CompanyFile);
            foreach (var line in itemToInsert.Lines.OfType<API.Entities.Lines.IPayRefundForSaleEventLine>())
            {
                // A line with no SaleEventId is looked up as -1. Each line whose sale is not found
                // adds one SaleEventReferenceNotFound error on SaleEventId, and all lines are
                // checked.
                var saleEvt = ((API.Services.Core.IBusinessObjectService<API.Entities.ISaleEvent>)saleEventService).GetItemById(line.SaleEventId.HasValue ? line.SaleEventId.Value : -1);
                if (saleEvt == null)
                    list.Add(new ValidationResult { BusinessObject = saleEvt, Code = ValidationCodes.SaleEventReferenceNotFound, Severity = Severity.Error, PropertyName = "SaleEventId" });
            }

            return list;
        }

        public void UpdateDocumentAction(IEnumerable<int> ids, API.Enums.DocumentAction documentActionPerformed)
        {
            // Complete is reached only after the changes have been submitted, so an exception from
            // the update or from SubmitChanges leaves the scope uncompleted.
            using (var ts = new BLL.Framework.Utilities.HuxleyTransactionScope(CompanyFile.Connection as VALNEVIK.Huxley.Services.API.Core.ISAPIConnection))
            {
                using (var ds = CompanyFile.GetSummaryDataSession(false))
                {
                    UpdateDocumentAction(ds, ids, documentActionPerformed);
                    ds.SubmitChanges();
                }
                ts.Complete();
            }
        }

        public void UpdateDocumentAction(API.Core.IDataSession ds, IEnumerable<int> eventIds, API.Enums.DocumentAction documentActionPerformed)
        {
            // This overload does not submit; the caller owns the session and submits it, as the
            // overload above does.
            PayRefundEventRepository.UpdateDocumentAction((BLL.Core.IUnitOfWork)ds, eventIds, documentActionPerformed);
        }

        public void UpdateChequeAlreadyPrinted(IEnumerable<int> eventIds, IEnumerable<string> chequeNumbers)
        {
            // Ids and cheque numbers are matched by position, so the two sequences must have equal
            // length. Two empty sequences pass and lead to a submit with no changes.
            if (chequeNumbers.Count() != eventIds.Count())
                throw new ArgumentException("chequeNumber count must match eventIds count.");

            using (var ds = CompanyFile.GetSummaryDataSession(false))
            {
                int? accountId = null;
                // Each pair is written in order; accountId keeps the value returned by the last
                // call.
                for (int i = 0; i < eventIds.Count(); i = i + 1)
                    accountId = PayRefundEventRepository.UpdateChequeAlreadyPrinted(ds, eventIds.ElementAt(i), chequeNumbers.ElementAt(i));

                if (accountId != null)//AccountId can never be null as the repo query filters out any payRefund without an account Id
                {
                    int lastIndex = eventIds.Count() - 1;
                    int lastNumber;
                    // The last pair sets the account's sequence, so the batch order decides which
                    // cheque number the sequence resumes from; a non-numeric number leaves the
                    // sequence unchanged.
                    if (int.TryParse(chequeNumbers.ElementAt(lastIndex), out lastNumber))
                    {
                        // Example: ids [7, 8] with cheque numbers ["101", "102"] set the account's
                        // sequence to 102.
                        CompanyFile.Application.CreateService<ISAPIAccountIdentifierSequenceService>(CompanyFile).SetSequenceValue(ds, accountId.Value, lastNumber);
                    }
                }

                ds.SubmitChanges();
            }
        }

        public IEnumerable<API.Entities.ICashPaymentEvent> GetCashPaymentEventsByRefundIds(IEnumerable<int> refundIds)
        {
            using (var ds = CompanyFile.GetNewUnitOfWork(true))
            {
                // Materialized before the unit of work is disposed, so callers can enumerate the
                // result after the session has closed.
                return CashPaymentEventRepository.GetCashPaymentsByPayRefundIds(ds, refundIds).ToList();
            }
        }

        public IEnumerable<APIE.IPayRefundEvent> GetRefundsBySaleEventId(int saleEventId)
        {
            using (var ds = CompanyFile.GetNewUnitOfWork(true))
            {
                // Materialized for the same reason, before the unit of work is disposed.
                return PayRefundEventRepository.GetRefundsBySaleEventId(ds, saleEventId).ToList();
            }
        }
    }

}
