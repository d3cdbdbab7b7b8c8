/*
 * Handles refund-received events that are tied to purchases: it builds their journal transactions,
 * creates reversals, clears job and category references, and decides whether a refund may be
 * edited or deleted based on whether it sits in a bank deposit. Inserting runs in a set order.
 * OnBeforeInsertValidation assigns an EventId, PerformInsertValidation checks the account, and
 * OnInsertEvent works out gain or loss, runs the base insert, then updates purchase allocations,
 * card balance and history, and an optional contact log. Deleting undoes the allocations and card
 * balance with the signs flipped and clears reversal links. Updates do no extra work here.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.ServiceModel;
using VALNEVIK.Huxley.ValidationFramework;

using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Invoice;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.Events;
using VALNEVIK.Huxley.API.Services.Accounting;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.API.Utilities;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.BusinessLayer.API;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.API.ServiceModel;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.BusinessLayer.Entities.Invoice;
using VALNEVIK.Huxley.BusinessLayer.Extensions;
using VALNEVIK.Huxley.BusinessLayer.Utilities;
using VALNEVIK.Huxley.BusinessLayer.ValueObjects;
using VALNEVIK.Huxley.Services.API;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.Entities.Invoice;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.API.Events;
using VALNEVIK.Huxley.Services.API.Extensions;
using VALNEVIK.Huxley.Services.API.Utilities;


namespace VALNEVIK.Huxley.Services.Accounting.EventManagement
{
	/// <summary>
	/// Overrides the transfer base class's hooks for insert, delete, preview, reversal and
	/// editability, and casts the shared Repository to the refund-specific interface wherever
	/// refund queries are needed.
	/// </summary>
	[RegisterProfiledType(typeof(IReceiveRefundEventService), ProductCode.OurPracticeManagement, ComplianceRegion.NonSpecific)]
	[EndpointContract(typeof(IIntReceiveRefundEventService))]	
	public class ReceiveRefundEventService : BaseTransferEventManagementService<IReceiveRefundEvent, ISAPIReceiveRefundEvent>, ISAPIReceiveRefundEventService
	{
        public ReceiveRefundEventService(ICompanyFile cf)
            : base(cf)
		{
		}

        /// <summary>
        /// Only lines that implement IFinanceLine reach the journal; OfType silently drops every
        /// other line.
        /// </summary>
        protected override ISAPIJournalTransaction CreateJournalTransaction(IReceiveRefundEvent accountingEvent)
        {
            return CreateJournalTransaction(accountingEvent, SourceJournalType.ReceiveRefund, accountingEvent.Lines.OfType<IFinanceLine>(), false);
        }

        /// <summary>
        /// Starts from a repository duplicate, so the reversal has the original's lines, and calls
        /// Reverse on it. It then links the copy to the original by id, copies the original's date,
        /// and marks it as not deposited so it does not carry over the original's deposit state.
        /// The argument must be an ISAPIReceiveRefundEvent, or the cast throws.
        /// </summary>
        public override IReceiveRefundEvent GetReversal(IReceiveRefundEvent originalEvent)
        {
            var newEvent = GetRepository().GetDuplicateItem((ISAPIReceiveRefundEvent)originalEvent);
            newEvent.Reverse();
            newEvent.ReversedReceiveRefundEventId = originalEvent.Id;
            newEvent.DateOccurred = originalEvent.DateOccurred;
            newEvent.IsDeposited = false;
            return newEvent;
        }

        /// <summary>
        /// A count above zero means at least one refund references the job.
        /// </summary>
        public override bool HasEventsReferenceJobId(IDataSession ds, int jobId)
        {
            return GetRepository().GetReceiveRefundByJobIdCount(ds, jobId) > 0;
        }

        /// <summary>
        /// Only lines whose JobId equals jobId are cleared; other lines on the same refund keep
        /// their jobs. The foreach casts every line to IReceiveRefundForPurchaseEventLine, so a
        /// line of another type would throw.
        /// </summary>
        public override void RemoveJobReferencedByEvents(IDataSession ds, int jobId)
        {
            foreach (ISAPIReceiveRefundEvent refund in GetRepository().GetReceiveRefundByJobId(ds, jobId))
            {
                foreach (IReceiveRefundForPurchaseEventLine refundLine in refund.Lines)
                {
                    if (refundLine.JobId == jobId)
                    {
                        refundLine.JobId = null;
                    }
                }
            }
        }

        public override bool HasEventsReferenceCategoryId(IDataSession ds, int categoryId)
        {
            return GetRepository().GetReceiveRefundByCategoryIdCount(ds, categoryId) > 0;
        }

        /// <summary>
        /// Here the category sits on the event itself, so each matching refund has its CategoryId
        /// cleared as a whole rather than line by line.
        /// </summary>
        public override void RemoveCategoryReferencedByEvents(IDataSession ds, int categoryId)
        {
            foreach (ISAPIReceiveRefundEvent refund in GetRepository().GetReceiveRefundByCategoryId(ds, categoryId))
            {
                refund.CategoryId = null;
            }
        }

        public IPaymentDetails GetNewPaymentDetails()
        {
            // Returns a new, separate value object on each call.
            return new PaymentDetailsVO();
        }

        public IReceiveRefundForPurchaseEventLine GetNewEventLine()
        {
            return GetRepository().GetNewLine();
        }

		public bool IsDuplicateReceiveRefundEvent(IDataSession ds, string eventId, int? thisRecordId)
		{
            return GetRepository().IsDuplicateReceiveRefundEvent(ds, eventId, thisRecordId);
		}

        /// <summary>
        /// A refund stays financially editable only if the base rules allow it and it is not in a
        /// bank deposit. A supplied isIncludedInBankDeposit overrides the stored state, and true
        /// blocks editing. When no value is supplied, the saved deposit state is read from the cash
        /// receipt repository.
        /// </summary>
        public override bool EstablishIsFinanciallyEditable(IDataSession ds, IReceiveRefundEvent evt, bool? isIncludedInBankDeposit)
        {
            // The base rule is checked first; if it says no, the deposit state is never looked at.
            if (!base.EstablishIsFinanciallyEditable(ds, evt, isIncludedInBankDeposit))
                return false;

            // A supplied value replaces the repository lookup: false means editable with no query,
            // true means blocked, and null falls through to the stored state.
            if (isIncludedInBankDeposit.HasValue)
            {
                if (isIncludedInBankDeposit.Value)
                    return false;
            }
            else
            {
                //If we are checking the event which has been saved
                if (CashReceiptEventRepository.IsIncludedInBankDeposit(ds, (ISAPIReceiveRefundEvent)evt))
                    return false;

            }
            return true;
        }

        public override bool EstablishIsFinanciallyDeletable(IDataSession ds, IReceiveRefundEvent evt)
        {
            if (!base.EstablishIsFinanciallyDeletable(ds, evt))
                return false;

            // A new event skips the deposit lookup, so its deletability rests on the base rule
            // alone.
            if (!evt.IsNew)
            {
                if (CashReceiptEventRepository.IsIncludedInBankDeposit(ds, (ISAPIReceiveRefundEvent)evt))
                    return false;
            }
            return true;
        }

        private IReceiveRefundEventRepository GetRepository()
	    {
	        // Throws InvalidCastException if the base Repository does not implement
	        // IReceiveRefundEventRepository.
	        return (IReceiveRefundEventRepository)Repository;
	    }

        /// <summary>
        /// Fetched from the repository factory on each access rather than cached. The cast assumes
        /// the cash receipt repository implements ICashReceiptEventRepository.
        /// </summary>
        private ICashReceiptEventRepository CashReceiptEventRepository
        {
            get
            {
                return (ICashReceiptEventRepository)CompanyFile.RepositoryFactory.GetRepository<ISAPICashReceiptEvent>();
            }
        }
        
        /// <summary>
        /// Opens and disposes its own summary session and calls GetNextFormattedValue. The private
        /// overload instead calls IncrementAndReturnFormattedValue inside the caller's session.
        /// </summary>
        public string GetNextEventId()
        {
            using (IDataSession conn = CompanyFile.GetSummaryDataSession(true))
            {
                return this.CompanyFile.Application.CreateService<ISAPIIdentifierSequenceService>(this.CompanyFile).GetNextFormattedValue(conn, IdentifierSequenceEventType.ReceiveRefund);
            }
        }

        private void GetNextEventId(IDataSession ds, IReceiveRefundEvent item)
        {
            var idSeqService = this.CompanyFile.Application.CreateService<ISAPIIdentifierSequenceService>(this.CompanyFile);
            // A non-empty EventId supplied by the caller is kept, and the sequence is left
            // untouched in that case.
            if (string.IsNullOrEmpty(item.EventId))
            {
                item.EventId = idSeqService.IncrementAndReturnFormattedValue(ds, IdentifierSequenceEventType.ReceiveRefund);
            }
        }

        /// <summary>
        /// Running before insert validation means the assigned EventId is already present when
        /// validation checks the item.
        /// </summary>
        protected override void OnBeforeInsertValidation(IDataSession ds, IReceiveRefundEvent item)
        {
            GetNextEventId(ds, item);
        }

        public override IEnumerable<IJournalTransaction> PreviewEvent(IReceiveRefundEvent item)
        {
            // Gain or loss is worked out on a clone, so the preview does not change the caller's
            // item. If the clone is not a ReceiveRefundEvent, the as cast passes null to the
            // allocator.
            var newItem = ((ICloneable<ISAPIReceiveRefundEvent>)item).Clone();
            new GainOrLossAllocator(CompanyFile).ProcessPurchasesGainOrLoss<IReceiveRefundEvent, ReceiveRefundEvent, ISAPIReceiveRefundEvent, IReceiveRefundForPurchaseEventLine, ReceiveRefundForPurchaseEventLine, ISAPIReceiveRefundForPurchaseEventLine, ReceiveRefundForPurchaseEventLine>(newItem as ReceiveRefundEvent, null); //Data from the UI will not contain Foreign Amounts, therefore we need to process
            return base.PreviewEvent(newItem);
        }


        protected override void OnInsertEvent(IDataSession ds, IReceiveRefundEvent receiveRefundEvent)
        {
            // Gain or loss must be processed first, because the base insert, ApplyRefunds and
            // UpdateCardBalance all read GainLossAmount and the foreign amounts it fills in.
            new GainOrLossAllocator(CompanyFile).ProcessPurchasesGainOrLoss<IReceiveRefundEvent, ReceiveRefundEvent, ISAPIReceiveRefundEvent, IReceiveRefundForPurchaseEventLine, ReceiveRefundForPurchaseEventLine, ISAPIReceiveRefundForPurchaseEventLine, ReceiveRefundForPurchaseEventLine>(receiveRefundEvent as ReceiveRefundEvent, null);
            base.OnInsertEvent(ds, receiveRefundEvent);
            ApplyRefunds(ds, receiveRefundEvent);
            // Card balance and history are updated only when the refund has a card; allocations
            // against purchases are applied in either case.
            if (receiveRefundEvent.CardId.HasValue)
            {
                UpdateCardBalance(ds, receiveRefundEvent.CardId.Value, receiveRefundEvent, false);
                UpdateCardHistory(ds, receiveRefundEvent.CardId.Value, receiveRefundEvent);
            }
            AddContactLogForEveryDeposit(ds, receiveRefundEvent);
        }

        /// <summary>
        /// Edits trigger no allocation, card balance or contact log changes here.
        /// </summary>
        protected override void OnUpdateEvent(IDataSession ds, IReceiveRefundEvent editedEvent)
        {
        }

        private void ApplyRefunds(IDataSession ds, IReceiveRefundEvent receiveRefundEvent)
        {
            // Each line is applied in insert mode (isDeleted false); ApplyDeleteRefunds is the
            // delete counterpart.
            foreach (IReceiveRefundForPurchaseEventLine line in receiveRefundEvent.Lines)
            {
                ApplyRefund(ds, receiveRefundEvent.DateOccurred, line, false);
            }
        }

        private void UpdateCardHistory(IDataSession ds, int cardId, IReceiveRefundEvent receiveRefundEvent)
        {
            this.Application.CreateService<ISAPICardBalanceAndHistoryService>(this.CompanyFile).UpdateCardPaymentHistory(ds, cardId, receiveRefundEvent);
        }

        private void UpdateCardBalance(IDataSession ds, int cardId, IReceiveRefundEvent receiveRefundEvent, bool isDelete)
        {
            // Totals the non-null lines as Amount minus GainLossAmount, with a null gain/loss
            // counted as 0. Example: lines of 100 with gain/loss 5 and 50 with none give 145, or
            // -145 on delete. Amount.Value throws if a line has no Amount.
            decimal amount = 0;
            decimal amountForeign = 0;
            var cardBalService = this.Application.CreateService<ISAPICardBalanceAndHistoryService>(this.CompanyFile);
            foreach (var refundLine in receiveRefundEvent.Lines)
            {
                if(refundLine != null)
                {
                    amount += refundLine.Amount.Value - (refundLine.GainLossAmount ?? 0);
                    amountForeign += refundLine.AmountForeign ?? 0;
                }
            }
            amount = isDelete ? amount * -1 : amount;
            cardBalService.UpdateCardBalance(ds, cardId, amount);

            // The foreign balance is updated only when the event has a currency. It gets the
            // already-signed local total together with the signed foreign total.
            if (receiveRefundEvent.ForeignCurrencyId.HasValue)
            {
                amountForeign = isDelete ? amountForeign * -1 : amountForeign;
                cardBalService.UpdateCardBalanceForeign(ds, cardId, receiveRefundEvent.ForeignCurrencyId.Value, amount, amountForeign);
            }
	    }

        private void UpdateCardBalanceForeign(IDataSession ds, int cardId, int currencyId, decimal amount, decimal amountForeign)
        {
            var cardBalService = this.Application.CreateService<ISAPICardBalanceAndHistoryService>(this.CompanyFile);
            cardBalService.UpdateCardBalanceForeign(ds, cardId, currencyId, amount, amountForeign);
        }

        private void ApplyDeleteRefunds(IDataSession ds, IReceiveRefundEvent receiveRefundEvent)
        {
            foreach (IReceiveRefundForPurchaseEventLine line in receiveRefundEvent.Lines)
            {
                ApplyRefund(ds, receiveRefundEvent.DateOccurred, line, true);
            }
        }
        
        private void ApplyRefund(IDataSession ds, DateTime dateOccurred, IReceiveRefundForPurchaseEventLine receiveRefundLine, bool isDeleted)
        {
            // A null line is skipped; any other line goes to ApplyRefundForPurchase.
            var refundForPurchaseLine = receiveRefundLine as IReceiveRefundForPurchaseEventLine;
            if (refundForPurchaseLine != null)
            {
                ApplyRefundForPurchase(ds, dateOccurred, refundForPurchaseLine, isDeleted);
                return;
            }
        }

        private void ApplyRefundForPurchase(IDataSession ds, DateTime dateOccurred, IReceiveRefundForPurchaseEventLine paymentLine, bool isDeleted)
        {
            var evtService = (ISAPIPurchaseEventService)CompanyFile.Application.CreateService<IPurchaseEventService>(CompanyFile);
            
            // Worked example: Amount 200, GainLoss 10 and AmountForeign 150 give 190 and 150. An
            // insert passes -190 and -150 to AddAllocationAmount, and a delete passes +190 and
            // +150, which cancels the insert.
            decimal amount = paymentLine.Amount.Value - (paymentLine.GainLossAmount ?? 0);
            decimal amountForeign = paymentLine.AmountForeign ?? 0;
            if (!isDeleted)
            {
                amount *= -1;
                amountForeign *= -1;
            }

            evtService.AddAllocationAmount(ds, paymentLine.PurchaseEventId, amount, amountForeign);
            // After changing the allocation, the purchase's closed date is set again by the rule
            // that matches insert or delete.
            if (isDeleted == false)
            {
                evtService.SetDateClosedForDebitPurchase(ds, paymentLine.PurchaseEventId);
            }
            else
            {
                evtService.SetDateClosedForDeletedPayment(ds, paymentLine.PurchaseEventId);
            }
        }

        private void AddContactLogForEveryDeposit(IDataSession ds, IReceiveRefundEvent receiptEvent)
        {
            // A log entry is written only when the refund has a card and the company preference
            // AutoLogForDeposits is on.
            if (!receiptEvent.CardId.HasValue) return;

            ICompanyPreferencesService companyPreferencesService = CompanyFile.Application.CreateService<ICompanyPreferencesService>(CompanyFile);

            var autologging = ((IIntCompanyPreferences)companyPreferencesService.GetPreferences()).AutoLogForDeposits;
            if (!autologging) return;

            var service = this.CompanyFile.Application.CreateService<ISAPIContactLogService>(this.CompanyFile);
            IContactLog log = service.GetNewItem(ds, receiptEvent.CardId.Value);
            log.ContactDate = receiptEvent.DateOccurred;
            // Formats the event's total Amount as currency in the current culture. Amount.Value
            // throws if the event has no Amount.
            string amountAsString = receiptEvent.Amount.Value.ToString("C");
            log.Notes = string.Format("Received {0}; ID No. {1}", amountAsString, receiptEvent.EventId);
            service.InsertItem(ds, log, true);
        }

	    protected override void OnDeleteEvent(IDataSession ds, IReceiveRefundEvent eventToDelete)
	    {
	        // The base delete runs first. The card balance is then reversed, purchase allocations
	        // are restored, and reversal links are cleared. Card history is not updated on delete,
	        // unlike insert.
	        base.OnDeleteEvent(ds, eventToDelete);
            
            if (eventToDelete.CardId.HasValue)
            {
                UpdateCardBalance(ds, eventToDelete.CardId.Value, eventToDelete, true);
            }

            ApplyDeleteRefunds(ds, eventToDelete);
            RemoveReversalReferenceToEvent(ds, eventToDelete);
	    }

        private void RemoveReversalReferenceToEvent(IDataSession ds, IReceiveRefundEvent eventToDelete)
        {
            // Passes the deleted event's id to the repository so that links to it as a reversed
            // event are removed.
            GetRepository().RemoveReversalReferenceToEvent(ds, eventToDelete.Id);
        }

        protected override IEnumerable<IValidationResult> PerformInsertValidation(IDataSession ds, IReceiveRefundEvent itemToInsert)
		{
	        // Base results come first, and the account checks are added after them.
	        var results = base.PerformInsertValidation(ds, itemToInsert).ToList();
            var accountService = this.Application.CreateService<ISAPIAccountService>(this.CompanyFile);

            if (!itemToInsert.AccountId.HasValue)
            {
                // A missing AccountId gives a required-field error, and the existence check is
                // skipped.
                results.Add(new ValidationResult()
                {
                    BusinessObject = itemToInsert,
                    Code = ValidationCodes.Field_IsRequiredField,
                    Severity = Severity.FixProblemAndRunValidationAgain,
                    PropertyName = "AccountId"
                });
            }
            else if(itemToInsert.AccountId.HasValue)
            {
                // Account check
                if (!accountService.ItemExists(itemToInsert.AccountId.Value))
                {
                    // A set AccountId must exist in the account service; otherwise a
                    // does-not-exist error is added for the same property.
                    results.Add(new ValidationResult()
                    {
                        BusinessObject = itemToInsert,
                        Code = ValidationCodes.Field_ValueDoesNotExistOnTheDatabase,
                        Severity = Severity.FixProblemAndRunValidationAgain,
                        PropertyName = "AccountId"
                    });
                }
            }

            return results;
		}
	}
}
