/*
 * Holds the purchase event service's helpers for source quotes and orders, insert validation,
 * expense reimbursement and document actions. InsertPayBillMovingPaymentFromOrderToPurchase builds
 * a Pay Bill that moves a deposit onto a new purchase; in foreign currency it derives a gain/loss
 * and an exchange rate from the amounts it is given. The quote and order helpers clear or act on
 * the purchase's links to the quote or order it came from. UpdateSourceOrder saves the order in
 * its own unit of work, while the quote helpers work in the caller's data session. Insert
 * validation adds a warning-level result when IsTooLittleInformation judges the purchase too
 * sparse.
 */
namespace VALNEVIK.Huxley.Services.Accounting.EventManagement
{
    using VALNEVIK.Huxley.API;
    using VALNEVIK.Huxley.API.Configuration;
    using VALNEVIK.Huxley.API.Core;
    using VALNEVIK.Huxley.API.Core.Validation;
    using VALNEVIK.Huxley.API.Entities;
    using VALNEVIK.Huxley.API.Entities.Lines;
    using VALNEVIK.Huxley.API.Enums;
    using VALNEVIK.Huxley.API.Services.Accounting;
    using VALNEVIK.Huxley.API.Services.CompanyFileServices;
    using VALNEVIK.Huxley.API.Services.CompanyFileServices.Upgrade.FinanceUpgrade;
    using VALNEVIK.Huxley.API.Services.Core;
    using VALNEVIK.Huxley.API.Services.Entities;
    using VALNEVIK.Huxley.API.Services.Notifications;
    using VALNEVIK.Huxley.BusinessLayer.API;
    using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
    using VALNEVIK.Huxley.BusinessLayer.Core;
    using VALNEVIK.Huxley.BusinessLayer.Entities;
    using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
    using VALNEVIK.Huxley.BusinessLayer.Framework.Utilities;
    using VALNEVIK.Huxley.BusinessLayer.Services;
    using VALNEVIK.Huxley.BusinessLayer.Services.Validation;
    using VALNEVIK.Huxley.BusinessLayer.Utilities;
    using VALNEVIK.Huxley.DataAccessLayer.Data;
    using VALNEVIK.Huxley.DataAccessLayer.Data.SqlServer;
    using VALNEVIK.Huxley.ServiceModel;
    using VALNEVIK.Huxley.Services.API;
    using VALNEVIK.Huxley.Services.API.Core;
    using VALNEVIK.Huxley.Services.API.EntityServices;
    using VALNEVIK.Huxley.Services.API.Events;
    using VALNEVIK.Huxley.Services.API.EventManagement;
    using VALNEVIK.Huxley.Services.API.OrderQuotes;
    using VALNEVIK.Huxley.Services.API.Validation;
    using VALNEVIK.Huxley.Utilities;
    using VALNEVIK.Huxley.ValidationFramework;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Security;

    public partial class PurchaseEventService : InventoryBaseTransferEventManagementService<IPurchaseEvent, ISAPIPurchaseEvent, IPurchaseEventItemLine>, ISAPIPurchaseEventService, IPurchaseEventServiceLocalTax
    {
        /// <summary>
        /// This method inserts a Pay Bill event with data from the Purchase. Simulates the movement of the payment amount from a Prepayment/Deposit line to a Purchase Event line using three elements of amounts - amount: Total
        /// of Pay Bill allocation possibly including a COGS gain/loss (used in the Allocation line); gainLossAdjustment: COGS gain/loss contribution; totalPaymentTowardsOrderInLocal: difference between amount and gain/loss
        /// contribution amount which is used in the Entered (Payment) Amount field of the Pay Bill event and is a contribution of a portion from entered Deposit Amount.
        /// </summary>
        /// <param name="ds">The DataSession object to run the DB queries</param>
        /// <param name="insertedPurchase">The Purchase Event object against which the Pay Bill event is created</param>
        /// <param name="amount">Sum of Taxable Total and Non-Taxable Total of the Purchase event</param>
        /// <param name="totalPaymentTowardsOrderInLocal">The contribution of the entered Deposit amount. It includes a part of COGS gain/loss impact allocated to this purpose. Needs to be deducted from the total inserted Purchase.</param>
        /// <param name="totalDiscount">Non-taxable value of COGS gain/loss to be deducted from the total inserted Purchase</param>
        /// <param name="gainLossAdjustment">Taxable value of COGS gain/loss to be deducted from the total inserted Purchase</param>
        private void InsertPayBillMovingPaymentFromOrderToPurchase(
            IDataSession ds,
            IPurchaseEvent insertedPurchase,
            decimal amount,
            decimal totalPaymentTowardsOrderInLocal,
            decimal totalDiscount,
            decimal? totalDiscountForeign,
            decimal gainLossAdjustment)
        {
            // Builds the Pay Bill in memory; nothing is stored until the reallocate service
            // inserts it at the end.
            ISAPIPayBillEvent payBillEvent = PayBillEventRepository.GetNewItem();

            // Both accounts come from default account settings; only a missing deposits account
            // stops the method, and the gain/loss account is used only when a foreign gain/loss
            // comes out nonzero.
            int? accountId = CompanyFile.DefaultAccountSettingsService.GetDefaultAccount(DefaultAccountSettingType.PurchasesDeposits).AccountId;
            int? gainLossAccountId = CompanyFile.DefaultAccountSettingsService.GetDefaultAccount(DefaultAccountSettingType.GainLossExchange).AccountId;

            if (!accountId.HasValue)
            {
                // Reported against the purchase's AccountId so the error is tied to the purchase
                // rather than the unsaved Pay Bill.
                throw new HuxleyValidationException(
                    new ValidationResult
                    {
                        BusinessObject = insertedPurchase,
                        PropertyName = nameof(IPurchaseEvent.AccountId),
                        Code = ValidationCodes.OrdersDepositHasNAccount
                    });
            }

            payBillEvent.AccountId = accountId;
            payBillEvent.DateOccurred = insertedPurchase.DateOccurred;
            payBillEvent.CardId = insertedPurchase.CardId;
            payBillEvent.Memo = "Transfer from deposits";

            ISAPIPayBillToPurchaseEventLine payBillToPurchaseEventLine = PayBillEventRepository.GetNewPurchaseEventLine();
            payBillToPurchaseEventLine.AccountId = insertedPurchase.AccountId;
            if (insertedPurchase.ForeignCurrencyId != null)
            {
                // Converts amount with the purchase's rate, or 1 if none, rounds to 2 places away
                // from zero, then removes the deposit contribution and the gain/loss adjustment.
                // Example: amount 100, rate 0.8 gives 125.00; with 120 and 2 taken off, gainLossFC
                // is 3.
                var gainLossFC = Math.Round(amount / (insertedPurchase.CurrencyExchangeRate ?? 1), 2, MidpointRounding.AwayFromZero) - totalPaymentTowardsOrderInLocal - gainLossAdjustment;
                // A zero result leaves both the gain/loss amount and its account null, so no
                // gain/loss is posted.
                payBillToPurchaseEventLine.GainLossAmount = gainLossFC != 0 ? gainLossFC : (decimal?)null;

                payBillToPurchaseEventLine.GainLossAccountId = gainLossFC != 0 ? gainLossAccountId : null;

                payBillEvent.ForeignCurrencyId = insertedPurchase.ForeignCurrencyId;
                payBillEvent.ForeignCurrencyCode = insertedPurchase.ForeignCurrencyCode;
                // The Pay Bill rate is amount over the local deposit contribution, to 8 places:
                // 100 / 120 gives 0.83333333.
                payBillEvent.CurrencyExchangeRate = Math.Round(amount / totalPaymentTowardsOrderInLocal, 8, MidpointRounding.AwayFromZero);

                // The foreign amount drops the foreign discount, and the local amount drops the
                // local discount, so the two sides shrink together.
                payBillToPurchaseEventLine.AmountForeign = amount - (totalDiscountForeign ?? 0);
                payBillToPurchaseEventLine.Amount.Value = totalPaymentTowardsOrderInLocal - totalDiscount;
            }
            else
            {
                // Without a foreign currency the whole amount, less the discount, is paid in local
                // terms.
                payBillToPurchaseEventLine.Amount.Value = amount - totalDiscount;
            }

            payBillToPurchaseEventLine.PurchaseEventId = insertedPurchase.Id;
            // Header totals are copied from the single line, so the Pay Bill total always equals
            // its one allocation. AmountForeign is set on the line only in the foreign branch.
            payBillEvent.Amount.Value = payBillToPurchaseEventLine.Amount.Value;
            payBillEvent.AmountForeign = payBillToPurchaseEventLine.AmountForeign;
            payBillEvent.Lines.Add(payBillToPurchaseEventLine);

            // The discount and gain/loss adjustment are passed to the reallocate service together
            // as one local figure, with the foreign discount alongside.
            CompanyFile.Application.CreateService<ISAPIReallocatePayBillEventService>(CompanyFile).InsertItem((IPayBillEvent)payBillEvent, totalDiscount + gainLossAdjustment, totalDiscountForeign);
        }

        private IPayBillEventRepository PayBillEventRepository => (IPayBillEventRepository)CompanyFile.RepositoryFactory.GetRepository<ISAPIPayBillEvent>();

        private ISettlePurchaseReturnEventRepository SettlePurchaseReturnEventRepository => (ISettlePurchaseReturnEventRepository)CompanyFile.RepositoryFactory.GetRepository<ISAPISettlePurchaseReturnEvent>();

        /// <summary>
        /// Result of processing a purchase: the saved ids and unique ids plus any validation
        /// results.
        /// </summary>
        public class PurchaseEventProcessReturn
        {
            public PurchaseEventProcessReturn()
            {
                // Starts as an empty sequence so callers can enumerate it without a null check.
                ValidationResults = Enumerable.Empty<IValidationResult>();
            }

            public int SavedPurchaseId { get; set; }

            public int? SavedCardId { get; set; }

            public string SavedEventId { get; set; }

            public Guid SavedLifecycleUid { get; set; }

            public Guid SavedUid { get; set; }

            public IEnumerable<IValidationResult> ValidationResults { get; set; }
        }

        /// <summary>
        /// Unlinks every purchase that came from the given quote; each update is written without a
        /// log entry.
        /// </summary>
        public void DeleteQuoteReferences(IDataSession ds, int purchaseQuoteId)
        {
            foreach (ISAPIPurchaseEvent pe in this.PurchaseEventRepository.GetPurchasesByOriginatingQuoteId((IUnitOfWork)ds, purchaseQuoteId).ToListWithCheck())
            {
                pe.SourcePurchaseQuoteId = null;
                this.UpdateItem(ds, pe, writeLog: false);
            }
        }

        /// <summary>
        /// Same as DeleteQuoteReferences, but for purchases that came from the given order.
        /// </summary>
        public void DeleteOrderReferences(IDataSession ds, int purchaseOrderId)
        {
            foreach (ISAPIPurchaseEvent pe in this.PurchaseEventRepository.GetPurchasesByOriginatingOrderId((IUnitOfWork)ds, purchaseOrderId).ToListWithCheck())
            {
                pe.SourcePurchaseOrderId = null;
                this.UpdateItem(ds, pe, writeLog: false);
            }
        }

        /// <summary>
        /// Loads the quote in the caller's session and deletes it through the quote service.
        /// </summary>
        private void DeleteSourceQuote(IDataSession ds, int id)
        {
            ISAPIPurchaseQuoteService pqs = this.CompanyFile.Application.CreateService<IPurchaseQuoteService>(this.CompanyFile) as ISAPIPurchaseQuoteService;

            IPurchaseQuote purchaseQuote = pqs.GetItemById(ds, id);

            pqs.DeleteItem(ds, purchaseQuote);
        }

        /// <summary>
        /// Acts only when the purchase has a source quote and the DeletePOQuote preference is on.
        /// </summary>
        public void UpdatingOriginatingQuote(IDataSession ds, ISAPIPurchaseEvent purchaseEvent)
        {
            if (purchaseEvent.SourcePurchaseQuoteId.HasValue)
            {

                IIntCompanyPreferences preferences = (IIntCompanyPreferences)CompanyPreferencesService.GetPreferences();

                // The id is kept before the link is cleared so the quote can still be deleted.
                int originatingQuoteId = purchaseEvent.SourcePurchaseQuoteId.Value;
                if (preferences.DeletePOQuote)
                {
                    // Only the in-memory purchase is changed here; the caller must save it for the
                    // cleared link to persist.
                    purchaseEvent.SourcePurchaseQuoteId = null;
                    this.DeleteSourceQuote(ds, originatingQuoteId);
                }
            }
        }

        public void UpdateSourceOrder(ISAPIPurchaseEvent purchaseEvent)
        {
            if (purchaseEvent.SourcePurchaseOrderId.HasValue)
            {
                // Uses its own unit of work rather than a caller's session, so the order change is
                // submitted on its own.
                using (IUnitOfWork summaryDs = this.CompanyFile.GetNewUnitOfWork(writable: false))
                {
                    var purchaseOrderService = base.Application.CreateService<ISAPIPurchaseOrderService>(base.CompanyFile);
                    IPurchaseOrderRepository purchaseOrderRepository = (IPurchaseOrderRepository)this.CompanyFile.RepositoryFactory.GetRepository<ISAPIPurchaseOrder>();

                    var purchaseOrder = (ISAPIPurchaseOrder)purchaseOrderService.GetItemById(summaryDs, purchaseEvent.SourcePurchaseOrderId.Value);
                    var service = base.Application.CreateService<ISAPIReceiveItemEventService>(base.CompanyFile);
                    // A missing order (for example, one already deleted) is skipped without error.
                    if (purchaseOrder != null)
                    {
                        var backOrder = service.GetItemByOrderId(purchaseOrder.Id);
                        // With no receive-item event for the order it is Closed, otherwise
                        // OpenComplete; the back-order link is cleared in both cases.
                        purchaseOrder.Status = backOrder == null ? PurchaseOrderStatus.Closed : PurchaseOrderStatus.OpenComplete;
                        purchaseOrder.BackOrderedEventId = null;
                        // The order is attached to this unit of work before Update and
                        // SubmitChanges so the change is tracked and written.
                        purchaseOrderRepository.Attach(summaryDs, purchaseOrder);
                        purchaseOrderRepository.Update(summaryDs, purchaseOrder);
                        summaryDs.SubmitChanges();
                    }
                }
            }
        }

        protected override IEnumerable<IValidationResult> PerformInsertValidation(IDataSession ds, IPurchaseEvent entity)
        {
            // The base result is cast so a result can be added; this relies on the base method
            // returning a list.
            IList<IValidationResult> validationResults = (IList<IValidationResult>)base.PerformInsertValidation(ds, entity);

            if (IsTooLittleInformation(entity))
            {
                // Warning severity reports the sparse data without marking the result as an error.
                validationResults.Add(new ValidationResult
                {
                    BusinessObject = entity,
                    Code = ValidationCodes.InsufficientData,
                    Severity = Severity.Warning
                });
            }

            return validationResults;
        }

        /// <summary>
        /// Checks run in order and the first that matches decides. Example: a non-historical
        /// purchase whose only line is freight and has no contact returns true; one with an item
        /// line of nonzero count and a contact returns false.
        /// </summary>
        private static bool IsTooLittleInformation(IPurchaseEvent entity)
        {
            if (!entity.IsHistorical)
            {
                // Purchase with no lines: the result is whether a contact is set.
                if (!entity.Lines.Any())
                {
                    return entity.CardId.HasValue; //No lines
                }

                if (entity.Lines.Count == 1 && entity.Lines.First().GetType() == typeof(PurchaseEventFreightLine))
                {
                    return !entity.CardId.HasValue; //Only freight and no contact
                }

                // Both the item and the card must be set, and the count must be nonzero; an item
                // line alone does not prevent the warning.
                if (entity.Lines.OfType<IInventoryBasedEventLine>().Any(l => l.ItemId != null && l.UnitCount != 0 && entity.CardId.HasValue))
                {
                    return false; //Items on contact
                }

                // Any financial line with a nonzero amount is enough information.
                if (entity.Lines.OfType<IPurchaseEventFinancialLine>().Any(s => s.Amount.Value != 0))
                {
                    return false; //Amount on any line
                }

                // When nothing above matched and the total is nonzero, it falls through to false.
                if (entity.Amount.Value == 0)
                {
                    return entity.CardId.HasValue; //Amount of 0 with contact
                }
            }
            else if (entity.Lines.Any())
            {
                // Only the first line is inspected, and it must be a historical line or the cast
                // throws.
                IPurchaseEventHistoricalLine historicalLine = (IPurchaseEventHistoricalLine)entity.Lines[0];
                if (historicalLine.Amount.Value == 0 || historicalLine.TaxTransaction == null)
                {
                    return true; //is a historical line with no amount or no taxes
                }
            }

            return false;
        }

        public void ReimburseExpenses(int eventId, int lineId)
        {
            // The repository call runs in a fresh unit of work; nothing is submitted from this
            // method.
            using (IUnitOfWork summaryDs = this.CompanyFile.GetNewUnitOfWork(writable: false))
            {
                this.PurchaseEventRepository.ReimburseExpenses(summaryDs, eventId, lineId);
            }
        }

        public void UnReimburseExpenses(int eventId, int lineId)
        {
            using (IUnitOfWork summaryDs = this.CompanyFile.GetNewUnitOfWork(writable: false))
            {
                this.PurchaseEventRepository.UnReimburseExpenses(summaryDs, eventId, lineId);
            }
        }

        public void UpdateDocumentAction(IEnumerable<int> ids, DocumentAction documentActionPerformed)
        {
            // The transaction scope wraps the session so the update only commits when Complete
            // runs.
            using (var tx = new HuxleyTransactionScope(this.CompanyFile.Connection as ISAPIConnection))
            {
                using (var ds = this.CompanyFile.GetSummaryDataSession(writable: false))
                {
                    this.UpdateDocumentAction(ds, ids, documentActionPerformed);
                    // Changes are submitted before Complete; an exception before either leaves the
                    // scope uncompleted.
                    ds.SubmitChanges();
                }

                tx.Complete();
            }
        }

        /// <summary>
        /// Runs in the caller's session, which must be an IUnitOfWork; the caller submits the
        /// changes.
        /// </summary>
        public void UpdateDocumentAction(IDataSession ds, IEnumerable<int> eventIds, DocumentAction documentActionPerformed)
        {
            this.PurchaseEventRepository.UpdateDocumentAction((IUnitOfWork)ds, eventIds, documentActionPerformed);
        }
    }
}
