/*
 * Carries a sale's links to its source order and quote, and undoes a sale's side effects when it
 * is deleted. A payment taken against an order becomes a receive payment applied to the new sale.
 * The quote an invoice came from is either deleted or marked as invoiced. Deletion runs in three
 * steps: PerformDeleteValidation blocks the delete, OnDeleteEvent reverses card, reference and
 * sequence effects, and OnAfterItemDelete submits the session and removes activity records. Every
 * step works through the same IDataSession passed in by the caller.
 */
namespace VALNEVIK.Huxley.Services.Accounting.EventManagement
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using VALNEVIK.Huxley.API;
    using VALNEVIK.Huxley.API.Configuration;
    using VALNEVIK.Huxley.API.Core;
    using VALNEVIK.Huxley.API.Core.Validation;
    using VALNEVIK.Huxley.API.Entities;
    using VALNEVIK.Huxley.API.Enums;
    using VALNEVIK.Huxley.API.Entities.Lines;
    using VALNEVIK.Huxley.API.Services.Accounting;
    using VALNEVIK.Huxley.API.ValidationData;
    using VALNEVIK.Huxley.API.ValidationData.Result;
    using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
    using VALNEVIK.Huxley.BusinessLayer.Core;
    using VALNEVIK.Huxley.BusinessLayer.Entities;
    using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
    using VALNEVIK.Huxley.Core;
    using VALNEVIK.Huxley.Core.Types;
    using VALNEVIK.Huxley.ServiceModel;
    using VALNEVIK.Huxley.Services.API.Core;
    using VALNEVIK.Huxley.Services.API.Entities;
    using VALNEVIK.Huxley.Services.API.EntityServices;
    using VALNEVIK.Huxley.Services.API.Events;
    using VALNEVIK.Huxley.API.Services.Entities;
    using VALNEVIK.Huxley.Services.API.OrderQuotes;
    using VALNEVIK.Huxley.Services.API.Tasks;
    using VALNEVIK.Huxley.Services.API.Validation;
    using VALNEVIK.Huxley.Services.Core.Validation;
    using VALNEVIK.Huxley.Services.Core.Validation.ValidationData;
    using VALNEVIK.Huxley.Services.Tasks;
    using VALNEVIK.Huxley.Services.Accounting.Helpers;
    using VALNEVIK.Huxley.Utilities;
    using VALNEVIK.Huxley.ValidationFramework;
    using VALNEVIK.Huxley.API.Entities.GiftCardRedemption;

    public partial class SaleEventService : InventoryBaseTransferEventManagementService<ISaleEvent, ISAPISaleEvent, ISaleEventItemLine>, ISAPISaleEventService
    {
        /// <summary>
        /// Builds a receive payment that moves money already paid towards an order onto the newly
        /// inserted sale, then inserts it through the reallocate receive payment service. For a
        /// foreign sale, amount is in the foreign currency and totalPaymentTowardsOrderInLocal is
        /// that same payment in local currency.
        /// </summary>
        private void InsertReceivePaymentMovingPaymentFromOrderToSale(ISaleEvent insertedSale, decimal amount, decimal totalPaymentTowardsOrderInLocal, decimal totalDiscount, decimal? totalDiscountForeign, decimal migratedGainLossAdjustment)
        {
            var receivePayment = ReceivePaymentEventRepository.GetNewItem();
            
            // The revenue default account is used only as the gain/loss account for foreign sales.
            // The cash on hand default becomes the payment's bank account and must exist.
            int? accountId = CompanyFile.DefaultAccountSettingsService.GetDefaultAccount(DefaultAccountSettingType.Revenue).AccountId;
            int? bankAccountId = CompanyFile.DefaultAccountSettingsService.GetDefaultAccount(
                DefaultAccountSettingType.CashOnHand).AccountId;

            // With no cash on hand default account the payment cannot be posted, so a validation
            // error on AccountId is thrown before anything is built.
            if (bankAccountId == null)
            {
                throw new HuxleyValidationException(new ValidationResult{ BusinessObject = insertedSale, PropertyName = "AccountId", Code = ValidationCodes.ValidationOperation_NullOrInvalidAccount });
            }

            receivePayment.AccountId = bankAccountId;
            receivePayment.DateOccurred = insertedSale.DateOccurred;
            receivePayment.CardId = insertedSale.CardId;
            receivePayment.Memo = Languages.ReceivePayment_MemoText;

            var receivePaymentSaleLine = ReceivePaymentEventRepository.GetNewSaleEventLine();
            receivePaymentSaleLine.AccountId = insertedSale.AccountId;
            if (insertedSale.IsForeignSale)
            {
                // The gain/loss is the gap between the local value recorded at payment time and
                // the payment converted at the sale's rate, less any gain/loss already migrated.
                // Example: amount 110 at rate 1.1 gives 100; with totalPaymentTowardsOrderInLocal
                // 102 and nothing migrated, the gain/loss is 2. A zero result leaves both
                // gain/loss fields null.
                decimal convertedPaymentInLocalCurrency = RoundingUtility.RoundLocalCurrency(amount / (insertedSale.CurrencyExchangeRate ?? 1));
                decimal gainLossAdjustment = totalPaymentTowardsOrderInLocal - convertedPaymentInLocalCurrency - migratedGainLossAdjustment;
                receivePaymentSaleLine.GainLossAmount = gainLossAdjustment == 0 ? (decimal?)null : gainLossAdjustment;
                receivePaymentSaleLine.GainLossAccountId = gainLossAdjustment == 0 ? (int?)null : accountId;

                receivePayment.ForeignCurrencyId = insertedSale.ForeignCurrencyId;
                receivePayment.ForeignCurrencyCode = insertedSale.ForeignCurrencyCode;
                // The payment's rate comes from the payment's own two amounts, not from the sale's
                // rate. Example: 110 / 102 gives about 1.07843137, rounded to 8 places.
                receivePayment.CurrencyExchangeRate = RoundingUtility.Round(amount / totalPaymentTowardsOrderInLocal, 8);

                // Both the foreign and local line amounts are stored net of their discount. A null
                // foreign discount counts as zero.
                receivePaymentSaleLine.AmountForeign = amount - (totalDiscountForeign ?? 0);
                receivePaymentSaleLine.Amount.Value = totalPaymentTowardsOrderInLocal - totalDiscount;
            }
            else
            {
                receivePaymentSaleLine.Amount.Value = amount - totalDiscount;
            }

            receivePaymentSaleLine.SaleEventId = insertedSale.Id;
            // The header copies its single line's amounts, so the payment total always equals the
            // amount applied to the sale.
            receivePayment.Amount.Value = receivePaymentSaleLine.Amount.Value;
            receivePayment.AmountForeign = receivePaymentSaleLine.AmountForeign;

            receivePayment.Lines.Add(receivePaymentSaleLine);

            // The discount is passed reduced by the migrated gain/loss adjustment, matching the
            // deduction made in the gain/loss calculation above.
            CompanyFile.Application.CreateService<ISAPIReallocateReceivePaymentEventService>(CompanyFile)
                .InsertItem(receivePayment, totalDiscount - migratedGainLossAdjustment, totalDiscountForeign);
        }

        /// <summary>
        /// Does nothing when the sale has no source quote. Otherwise the DeleteInvoiceQuote
        /// preference chooses between deleting the quote and marking it Invoiced.
        /// </summary>
        public void UpdatingOriginatingQuote(IDataSession ds, ISAPISaleEvent saleEvent)
        {
            if (saleEvent.SourceSaleQuoteId != null)
            {
                var preferences =
                    (IIntCompanyPreferences) this.CompanyPreferencesService.GetPreferences();
                // The id is captured first because SourceSaleQuoteId is cleared before the delete
                // below.
                int quoteId = saleEvent.SourceSaleQuoteId.Value;

                if (preferences.DeleteInvoiceQuote)
                {
                    // The sale's quote and activity slip links are cleared before the quote is
                    // removed, so the sale keeps no reference to a deleted quote.
                    saleEvent.SourceSaleQuoteId = null;
                    saleEvent.ActivitySlipTransactionId = null;

                    DeleteSourceQuote(ds, quoteId);
                }
                else
                {
                    UpdateSourceQuoteStatus(ds, quoteId);
                }
            }
        }

        private void DeleteSourceQuote(IDataSession ds, int id)
        {
            // Deletion goes through the quote service rather than the repository, so the service's
            // own delete handling runs.
            var saleQuoteService = CompanyFile.Application.CreateService<ISaleQuoteService>(CompanyFile) as ISAPISaleQuoteService;
            var saleQuote = saleQuoteService.GetItemById(ds, id);
            saleQuoteService.DeleteItem(ds, saleQuote);
        }

        private void UpdateSourceQuoteStatus(IDataSession ds, int id)
        {
            var saleQuoteRepo = CompanyFile.RepositoryFactory.GetRepository<ISAPISaleQuote>() as ISaleQuoteRepository;
            var quote = saleQuoteRepo.GetItemById(ds, id);
            // A quote that no longer exists is ignored rather than treated as an error.
            if (quote == null)
            {
                return;
            }
            ((ISaleQuote)quote).Status = SaleQuoteStatus.Invoiced;

            saleQuoteRepo.Update(ds, quote);
        }

        private void ResetQuoteStatus(IDataSession ds, int id)
        {
            var saleQuoteRepo = CompanyFile.RepositoryFactory.GetRepository<ISAPISaleQuote>() as ISaleQuoteRepository;
            // The cast to the concrete SaleQuote gives null for any other implementation, and that
            // case is skipped like a missing quote.
            var quote = saleQuoteRepo.GetItemById(ds, id) as SaleQuote;
            if(quote == null)
            {
                return;
            }
            // Puts back the status the quote held before it was invoiced.
            quote.Status = quote.PreviousStatus;

            saleQuoteRepo.Update(ds, quote);
        }

        public void UpdateSourceOrder(IDataSession ds, ISAPISaleEvent saleEvent)
        {
            if (saleEvent.SourceSaleOrderId != null)
            {
                var saleOrderRepo = CompanyFile.RepositoryFactory.GetRepository<ISAPISaleOrder>() as ISaleOrderRepository;
                var order = saleOrderRepo.GetItemById(ds, saleEvent.SourceSaleOrderId.Value);
                // The source order goes back to ToBeBackOrdered and loses its back-order event
                // link. Its activity slip link is dropped only when the sale itself carries one.
                order.Status = SaleOrderStatus.ToBeBackOrdered;
                order.BackOrderedEventId = null;

                if (saleEvent.ActivitySlipTransactionId != null)
                {
                    order.ActivitySlipTransactionId = null;
                }
            }
        }

        protected override IEnumerable<IValidationResult> PerformDeleteValidation(IDataSession ds, ISaleEvent itemToDelete)
        {
            var results = new List<IValidationResult>();
            results.AddRange(base.PerformDeleteValidation(ds, itemToDelete));
            // A sale with any payment, any allocation or any linked event is reported as in use.
            // Validation still continues, so item-line results are returned alongside this one.
            if ((itemToDelete.PaidToDate.Value != 0M) || (itemToDelete.AllocatedAmount.Value != 0M) || this.AnyEventsLinkedToSale(ds, itemToDelete))
            {
                results.Add(new ValidationResult { BusinessObject = itemToDelete, Code = ValidationCodes.InventoryEventValidations_SaleInUse });
            }
            results.AddRange(this.ValidateItemChange(ds, itemToDelete.Lines.OfType<ISaleEventItemLine>(), itemToDelete));
            return results;
        }

        protected override void OnDeleteEvent(IDataSession ds, ISaleEvent eventToDelete)
        {
            // Base delete handling runs before the card and reference updates below.
            var saleEvent = (ISAPISaleEvent) eventToDelete;
            base.OnDeleteEvent(ds, saleEvent);

            if (saleEvent.SalesPersonId.HasValue)
            {
                // Reverses the salesperson's activity by the sale's first loaded amount excluding
                // freight. Example: 500 loaded with 50 freight posts -450.
                this.UpdateCardActivities(ds, saleEvent.SalesPersonId.Value, -(saleEvent.FirstLoadedAmount.Value - saleEvent.FirstLoadedFreightAmount), saleEvent.DateOccurred);
            }

            if (saleEvent.CardId.HasValue)
            {
                // The customer's balance drops by the tax-inclusive amount. For a foreign sale,
                // the foreign balance is also reduced in both currencies.
                this.UpdateCardBalance(ds, saleEvent.CardId.Value, -saleEvent.InclusiveAmount.Value);
                if (saleEvent.ForeignCurrencyId.HasValue)
                {
                    this.UpdateCardBalanceForeign(ds, saleEvent.CardId.Value, saleEvent.ForeignCurrencyId.Value, -saleEvent.InclusiveAmount.Value, -saleEvent.InclusiveAmountForeign);
                }
                this.UpdateCardActivities(ds, saleEvent.CardId.Value, -(saleEvent.FirstLoadedAmount.Value - saleEvent.FirstLoadedFreightAmount), saleEvent.DateOccurred);
                this.UpdateCardHistory(ds, saleEvent.CardId.Value, saleEvent);
            }

            // Average days to pay is recalculated only for sales marked overpaid.
            if (eventToDelete.IsOverpaid)
            {
                UpdateCustomerAverageDaysToPay(ds, saleEvent, ClosedVoucherUpdateType.Delete);
            }

            RemoveReversalReferenceToEvent(ds, saleEvent);
            RemoveBackOrderReferencesToEvent(ds, saleEvent);

            var preferences =
                (IIntCompanyPreferences) this.CompanyPreferencesService.GetPreferences();
            // The sequence type depends on whether sales use separate identifier sequences. The
            // deleted event's number is passed so the sequence can be set back when that number is
            // the last one issued.
            var sequenceType = saleEvent.GetIdentifierSequenceEventType(preferences.SeparateSalesIdentifiers);
            
            this.CompanyFile.Application.CreateService<ISAPIIdentifierSequenceService>(this.CompanyFile)
                .SetSequenceValueIfEqualsLastNumber(ds, sequenceType, eventToDelete.EventId);

            if (saleEvent.SourceSaleQuoteId != null)
            {
                var sales = this.SaleEventRepository.GetSalesByOriginatingQuoteId(ds, saleEvent.SourceSaleQuoteId.Value);
                // The quote's status is restored only when no other sale was created from it. A
                // null result counts as no other sales.
                if (!(sales?.Any(s => s.Id != saleEvent.Id) ?? false))
                {
                    ResetQuoteStatus(ds, saleEvent.SourceSaleQuoteId.Value);
                }
            }
        }

        private void RemoveReversalReferenceToEvent(IDataSession ds, IBusinessObject eventToDelete)
        {
            // Clears ReversalBusinessEventId on every sale that reverses the deleted one, so none
            // points at a removed event.
            var saleEvents = this.SaleEventRepository.GetSaleEventsByReversedSaleEventId(ds, ((IEntity)eventToDelete).Id);

            foreach (var saleEvent in saleEvents)
            {
                saleEvent.ReversalBusinessEventId = null;
                Repository.Update(ds, saleEvent);
            }
        }

        private void RemoveBackOrderReferencesToEvent(IDataSession ds, IBusinessObject eventToDelete)
        {
            this.SaleOrderService.DeleteInvoiceReferences(ds, ((IEntity) eventToDelete).Id);
        }

        protected override void OnAfterItemDelete(IDataSession ds, ISaleEvent itemThatWasDeleted)
        {
            // Pending changes from OnDeleteEvent are written before the base after-delete handling
            // and the activity deletions run.
            ds.SubmitChanges();

            base.OnAfterItemDelete(ds, itemThatWasDeleted);

            // When both activity ids are set, the activity transaction is always deleted. The slip
            // transaction is deleted only if no quote still references it; if the quote service
            // cast yields null, the slip is kept.
            if (itemThatWasDeleted.ActivitySlipTransactionId != null)
            {
                if (itemThatWasDeleted.ActivityTransactionId != null)
                {
                    var activitySlipTransactionService = this.CompanyFile.Application.CreateService<ISAPIActivitySlipTransactionService>(this.CompanyFile);
                    var activityTransactionService = this.CompanyFile.Application.CreateService<ISAPIActivityTransactionService>(this.CompanyFile);

                    var activitySlipTransaction = activitySlipTransactionService.GetItemById(ds, itemThatWasDeleted.ActivitySlipTransactionId.Value);
                    var activityTransaction = activityTransactionService.GetItemById(ds, Convert.ToInt32(itemThatWasDeleted.ActivityTransactionId));

                    var quoteService = this.CompanyFile.Application.CreateService<ISaleQuoteService>(this.CompanyFile) as ISAPISaleQuoteService;
                    if (quoteService != null && !quoteService.HasReferenceForActivitySlipTransactionId(ds, Convert.ToInt32(itemThatWasDeleted.ActivitySlipTransactionId)))
                    {
                        activitySlipTransactionService.DeleteItem(ds, activitySlipTransaction);
                    }
                    activityTransactionService.DeleteItem(ds, activityTransaction);
                }
            }
            // When only the activity transaction id is set, that transaction alone is deleted. A
            // slip id without an activity transaction id leaves everything in place.
            if (itemThatWasDeleted.ActivityTransactionId != null)
            {
                if (itemThatWasDeleted.ActivitySlipTransactionId == null)
                {
                    var activityTransactionService = this.CompanyFile.Application.CreateService<ISAPIActivityTransactionService>(this.CompanyFile);
                    var activityTransaction = activityTransactionService.GetItemById(ds, Convert.ToInt32(itemThatWasDeleted.ActivityTransactionId));
                    activityTransactionService.DeleteItem(ds, activityTransaction);
                }
            }

        }
    }
}
