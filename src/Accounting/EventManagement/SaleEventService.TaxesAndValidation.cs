/*
 * Recalculates the tax on a sale's lines, decides whether a sale may still be financially edited
 * or deleted, validates sales on insert and update, and carries out a few bulk updates and
 * reference clean-ups. ReapportionTaxes and ReapportionBasisTaxes walk the lines from a starting
 * index and split them by IsTaxBasePrice, so each qualifying line is handled by only one of them.
 * Both pass each line to ReapportionTaxesForLine, which asks the tax service for a fresh
 * transaction and copies its component amounts onto the line's existing one through
 * CopyComponentAmounts. The edit and delete checks both consult the cash receipt repository for
 * bank-deposit inclusion. Collaborating services are created lazily and cached in fields on first
 * use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Customers;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.Entities.TimeBilling;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.PopeyeCodes;
using VALNEVIK.Huxley.API.Services.Accounting;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.API.Services.TimeBilling;
using VALNEVIK.Huxley.BusinessLayer.API;
using VALNEVIK.Huxley.BusinessLayer.API.Adapters;
using VALNEVIK.Huxley.BusinessLayer.API.GearsUis.Inventory;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.BusinessLayer.Entities.Banking;
using VALNEVIK.Huxley.BusinessLayer.Entities.Lines;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.BusinessLayer.Framework.Utilities;
using VALNEVIK.Huxley.DataAccessLayer.Data;
using VALNEVIK.Huxley.Services.API;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.API.Events;
using VALNEVIK.Huxley.Services.API.EventManagement;
using VALNEVIK.Huxley.Services.API.LineManagement;
using VALNEVIK.Huxley.Services.Accounting.Core;
using VALNEVIK.Huxley.Services.Validation;
using VALNEVIK.Huxley.Utilities;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.VersionIndependent.Utilities;
using VALNEVIK.Huxley.ServiceModel;

namespace VALNEVIK.Huxley.Services.Accounting.EventManagement
{
    /// <summary>
    /// Service for SaleEvent.
    /// </summary>
    public partial class SaleEventService : InventoryBaseTransferEventManagementService<ISaleEvent, ISAPISaleEvent, ISaleEventItemLine>, ISAPISaleEventService, ISaleEventServiceLocalTax
    {
        /// <summary>
        /// Recalculates tax for every financial line from startingFromLineNumber to the end,
        /// skipping lines without a tax transaction and lines flagged IsTaxBasePrice. The start
        /// index must lie in 0..Count-1: with 3 lines, a start of 2 passes because 2 + 1 is not
        /// greater than 3, while 3 throws. An event with no lines throws for any start.
        /// </summary>
        private void ReapportionTaxes(ISaleEvent saleEvent, int startingFromLineNumber, bool isTaxExclusive, bool isCollected, IDictionary<int, ITaxCode> taxCodeMetaData)
        {
            if (startingFromLineNumber + 1 > saleEvent.Lines.Count || startingFromLineNumber < 0)
            {
                throw new ArgumentException("Invalid line number");
            }

            if (saleEvent == null)
            {
                throw new ArgumentNullException("saleEvent");
            }

            // One tax service instance is created per call and shared by every line in the loop.
            var taxService = (ISAPITaxService)this.Application.CreateService<ITaxServiceLocal>(this.CompanyFile);

            for (int i = startingFromLineNumber; i < saleEvent.Lines.Count; i++)
            {
                // The runtime type test, the as-cast and the null check on the next condition all
                // guard the same cast, so lines of other types are simply passed over.
                if (typeof(ISAPISaleEventFinancialLine).IsAssignableFrom(saleEvent.Lines[i].GetType()))
                {
                    var currentSaleLine = saleEvent.Lines[i] as ISAPISaleEventFinancialLine;

                    // IsTaxBasePrice lines are left to ReapportionBasisTaxes; this condition and
                    // the one in that method are exact opposites, so no line is recalculated by
                    // both.
                    if (currentSaleLine != null && currentSaleLine.TaxTransaction != null && !currentSaleLine.IsTaxBasePrice)
                    {
                        ReapportionTaxesForLine(saleEvent, currentSaleLine, i, isTaxExclusive, isCollected, taxService, taxCodeMetaData);
                    }
                }
            }
        }

        /// <summary>
        /// Same walk and the same start-index rule as ReapportionTaxes, but only lines with
        /// IsTaxBasePrice set are recalculated.
        /// </summary>
        private void ReapportionBasisTaxes(ISaleEvent saleEvent, int startingFromLineNumber, bool isTaxExclusive, bool isCollected, IDictionary<int, ITaxCode> taxCodeMetaData)
        {
            if (startingFromLineNumber + 1 > saleEvent.Lines.Count || startingFromLineNumber < 0)
            {
                throw new ArgumentException("Invalid line number");
            }

            if (saleEvent == null)
            {
                throw new ArgumentNullException("saleEvent");
            }

            var taxService = (ISAPITaxService)this.Application.CreateService<ITaxServiceLocal>(this.CompanyFile);

            for (int i = startingFromLineNumber; i < saleEvent.Lines.Count; i++)
            {
                if (typeof(ISAPISaleEventFinancialLine).IsAssignableFrom(saleEvent.Lines[i].GetType()))
                {
                    var currentPurchaseLine = saleEvent.Lines[i] as ISAPISaleEventFinancialLine;

                    if (currentPurchaseLine != null && currentPurchaseLine.TaxTransaction != null && currentPurchaseLine.IsTaxBasePrice)
                    {
                        ReapportionTaxesForLine(saleEvent, currentPurchaseLine, i, isTaxExclusive, isCollected, taxService, taxCodeMetaData);
                    }
                }
            }
        }

        /// <summary>
        /// Exclusive pricing keeps the line's net amount and only refreshes the tax components.
        /// Inclusive pricing treats net plus effective tax as the gross amount entered, recomputes
        /// tax from that gross, and then writes the net back as gross minus the new tax.
        /// </summary>
        private void ReapportionTaxesForLine(ISaleEvent saleEvent, ISaleEventFinancialLine currentSaleLine, int lineNumber, bool isTaxExclusive, bool isCollected, ISAPITaxService taxService, IDictionary<int, ITaxCode> taxCodeMetaData)
        {
            // The data list is rebuilt on every call, that is once for each line the callers
            // recalculate, not once per loop.
            var allSaleLines = CreateLineDataList(saleEvent);
            ITaxTransaction currentLineTransaction = currentSaleLine.TaxTransaction;
            // lineNumber indexes saleEvent.Lines, so its position in the data list is looked up
            // instead of being reused directly.
            int currentLineIndex = FindDataLineInEventLines(allSaleLines, lineNumber);

            if (isTaxExclusive)
            {
                // The tax code is resolved from the line's current transaction, with
                // taxCodeMetaData passed in as the lookup for it.
                var taxTransaction = taxService.CreateTaxTransactionForLineTaxExclusive(allSaleLines, currentLineIndex, saleEvent.DateOccurred, isCollected, currentLineTransaction.GetTaxCodeByIdFromTransaction(this.CompanyFile, taxCodeMetaData), saleEvent);
                // The computed amounts are copied onto the line's existing transaction rather than
                // swapping the transaction object, so the line keeps the transaction it already
                // holds.
                CopyComponentAmounts(taxTransaction, currentLineTransaction);
            }
            else
            {
                // Example: a net Amount of 100 with effective tax of 10 gives amountEntered 110.
                // If the recomputed tax is 11, the net becomes 99. Foreign sales use the foreign
                // figures, and a null AmountForeign counts as 0.
                var amountEntered = saleEvent.IsForeignSale ? (currentSaleLine.AmountForeign.GetValueOrDefault() + currentSaleLine.TaxTransaction.EffectiveTaxAmountForeign) : (currentSaleLine.Amount.Value + currentSaleLine.TaxTransaction.EffectiveTaxAmount.Value);
                // A missing exchange rate defaults to 1.0, so the division below then leaves the
                // foreign figure unchanged.
                var exchangeRate = saleEvent.CurrencyExchangeRate.GetValueOrDefault(1.0M);

                ITaxTransaction taxTransaction = taxService.CreateTaxTransactionForLineTaxInclusive(allSaleLines, currentLineIndex, saleEvent.DateOccurred, isCollected, currentLineTransaction.GetTaxCodeByIdFromTransaction(this.CompanyFile, taxCodeMetaData), amountEntered, saleEvent);
                CopyComponentAmounts(taxTransaction, currentLineTransaction);

                if (saleEvent.IsForeignSale)
                {
                    currentSaleLine.AmountForeign = amountEntered - taxTransaction.EffectiveTaxAmountForeign;
                    // The local amount is derived from the foreign one and rounded to 2 places
                    // away from zero. For example, 100 foreign at a rate of 0.75 gives 133.333…,
                    // stored as 133.33.
                    currentSaleLine.Amount.Value = Decimal.Round(currentSaleLine.AmountForeign.GetValueOrDefault() / exchangeRate, 2, MidpointRounding.AwayFromZero);
                }
                else
                {
                    currentSaleLine.Amount.Value = amountEntered - taxTransaction.EffectiveTaxAmount.Value;
                }
            }
        }

        /// <summary>
        /// Each component of the newly computed transaction must match exactly one component of the
        /// line's transaction by TaxCodeId. Single throws InvalidOperationException when there is
        /// no match or more than one. Components that exist only on the line's transaction are left
        /// untouched.
        /// </summary>
        private static void CopyComponentAmounts(ITaxTransaction taxTransaction, ITaxTransaction currentLineTransaction)
        {
            foreach (var currentComponent in taxTransaction.Component)
            {
                var currentTransactionComponent = currentLineTransaction.Component.Single(ttc => ttc.TaxCodeId == currentComponent.TaxCodeId);

                // Only values that compare as different are written.
                if (currentTransactionComponent.Amount != currentComponent.Amount)
                {
                    currentTransactionComponent.Amount.Value = currentComponent.Amount.Value;
                }

                if (currentTransactionComponent.AmountForeign != currentComponent.AmountForeign)
                {
                    currentTransactionComponent.AmountForeign = currentComponent.AmountForeign;
                }
            }
        }

        /// <summary>
        /// Fetched from the repository factory on every access; nothing is cached.
        /// </summary>
        private ICashReceiptEventRepository CashReceiptEventRepository
        {
            get { return (ICashReceiptEventRepository)this.CompanyFile.RepositoryFactory.GetRepository<ISAPICashReceiptEvent>(); }
        }

        /// <summary>
        /// A sale is financially editable only if the base rules allow it and it is not part of a
        /// bank deposit.
        /// </summary>
        public override bool EstablishIsFinanciallyEditable(IDataSession ds, ISaleEvent evt, bool? isIncludedInBankDeposit)
        {

            if (base.EstablishIsFinanciallyEditable(ds, evt, isIncludedInBankDeposit) == false)
            {
                return false;
            }

            // A flag supplied by the caller takes precedence and avoids the repository query; the
            // repository is asked only when the flag is null.
            if (isIncludedInBankDeposit.HasValue)
            {
                if (isIncludedInBankDeposit.Value == true)
                {
                    return false;
                }
            }
            else if (this.CashReceiptEventRepository.IsIncludedInBankDeposit((IUnitOfWork)ds, (ISAPISaleEvent)evt))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Deletable only if the base rules allow it and, for an event that is not new, it is not
        /// included in a bank deposit; new events are never looked up in the repository.
        /// </summary>
        public override bool EstablishIsFinanciallyDeletable(IDataSession ds, ISaleEvent evt)
        {
            if (!base.EstablishIsFinanciallyDeletable(ds, evt))
            {
                return false;
            }
            // Basic definition: return false if it has been used in a bank deposit
            if (!evt.IsNew && this.CashReceiptEventRepository.IsIncludedInBankDeposit((IUnitOfWork)ds, (ISAPISaleEvent)evt))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Detaches every sale created from the given quote by clearing both its source quote id
        /// and its activity slip transaction id, then saving each sale through UpdateItem. The
        /// query result is materialised into a list before the loop, so the updates run over a
        /// fixed set.
        /// </summary>
        public void DeleteQuoteReferences(IDataSession ds, int saleQuoteId)
        {
            var salesByOriginatingQuoteId = SaleEventRepository.GetSalesByOriginatingQuoteId((IUnitOfWork)ds, saleQuoteId).ToListWithCheck();
            foreach (ISAPISaleEvent sale in salesByOriginatingQuoteId)
            {
                sale.SourceSaleQuoteId = null;
                sale.ActivitySlipTransactionId = null;
                this.UpdateItem(ds, sale, false);
            }
        }

        /// <summary>
        /// Clears only the activity slip transaction id on each matching sale; the result is
        /// enumerated directly rather than copied into a list first.
        /// </summary>
        public void DeleteActivitySlipTransactionReferences(IDataSession ds, int activitySlipTransactionId)
        {
            var salesByActivitySlipTransactionId = SaleEventRepository.GetSalesByActivitySlipTransactionId((IUnitOfWork)ds, activitySlipTransactionId);
            foreach (ISAPISaleEvent sale in salesByActivitySlipTransactionId)
            {
                sale.ActivitySlipTransactionId = null;
                this.UpdateItem(ds, sale, false);
            }
        }

        /// <summary>
        /// Look for insert validations.
        /// </summary>
        /// <param name="ds">The ds.</param>
        /// <param name="entity">The entity.</param>
        /// <returns>Return the errors.</returns>
        protected override IEnumerable<IValidationResult> PerformInsertValidation(IDataSession ds, ISaleEvent entity)
        {
            // The base result is cast to IList so that further results can be appended; if the
            // base returned a sequence that is not a list, this cast throws InvalidCastException.
            var errors = (IList<IValidationResult>)base.PerformInsertValidation(ds, entity);

            // An incomplete sale is reported with Warning severity, not Error.
            if (IsTooLittleInformation(entity))
            {
                errors.Add(new ValidationResult
                    {
                        BusinessObject = entity,
                        Code = ValidationCodes.SaleIsIncomplete,
                        Severity = Severity.Warning
                    }
                    );
            }

            return errors;
        }

        /// <summary>
        /// Non-historical sales are checked in order. No lines returns true when a card is set. A
        /// single line of exactly SaleEventFreightLine type returns true when no card is set. Any
        /// item line with an item, non-zero units and a card returns false. Any financial line with
        /// a non-zero amount returns false. A zero total returns true when a card is set. Anything
        /// else returns false.
        /// </summary>
        private static bool IsTooLittleInformation(ISaleEvent entity)
        {
            if (entity.IsHistorical == false) // normal case
            {
                if (entity.Lines.Any() == false)
                {
                    return entity.CardId.HasValue;
                }

                // The exact type comparison means subclasses of SaleEventFreightLine do not match
                // this case.
                if ((entity.Lines.Count == 1) && (entity.Lines.First().GetType() == typeof(SaleEventFreightLine)))
                {
                    return entity.CardId.HasValue == false;
                }

                // The CardId test sits inside the predicate, so without a card this check can
                // never return false.
                if (entity.Lines.OfType<IInventoryBasedEventLine>().Any(l => l.ItemId.HasValue && l.UnitCount != 0.0M && entity.CardId.HasValue))
                {
                    return false;
                }
                
                if (entity.Lines.OfType<ISaleEventFinancialLine>().Where(s => s.Amount.Value != 0.0M).Any() == true)
                {
                    return false;
                }

                if (entity.Amount.Value == 0.0M)
                {
                    return entity.CardId.HasValue;
                }   
            }
            else
            {
                if (entity.Lines.Any())
                {
                    // Only the first line is examined; the direct cast throws InvalidCastException
                    // if that line is not a historical line. A historical sale with no lines falls
                    // through to false.
                    var line = (ISaleEventHistoricalLine)entity.Lines[0];

                    if (line.Amount.Value == 0.0M || line.TaxTransaction == null)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Look for update validations.
        /// </summary>
        /// <param name="ds">The ds.</param>
        /// <param name="itemToUpdate">The item to update.</param>
        /// <returns>Return the errors.</returns>
        protected override IEnumerable<IValidationResult> PerformUpdateValidation(IDataSession ds, ISaleEvent itemToUpdate)
        {
            // Settled means PaidToDate is non-zero. Categorised means a CategoryId is set and
            // differs from the one recorded when the sale was first loaded.
            var errors = (IList<IValidationResult>)base.PerformUpdateValidation(ds, itemToUpdate);
            var eventHasPaymentsSettled = itemToUpdate.PaidToDate.Value != 0.0M;
            var eventBeingCategorised = itemToUpdate.CategoryId != null &&
                                        itemToUpdate.CategoryId != ((ISAPISaleEvent)itemToUpdate).FirstLoadedCategoryId;

            // The stored version of the sale is loaded in a separate read-only unit of work so its
            // item lines can be compared with the incoming ones.
            using (var uow = this.CompanyFile.GetNewUnitOfWork(isReadOnly: true))
            {
                var loadedSale = SaleEventRepository.GetItemById(uow, itemToUpdate.Id);
                // Example: stored item lines hold items 5 and 7 and the incoming lines hold only
                // 5, so item 7 counts as removed. Stored lines without an item id are never
                // counted as removed.
                var updatedItems = itemToUpdate.Lines
                    .OfType<ISaleEventItemLine>()
                    .Select(el => el.ItemId)
                    .ToList();
                var removedItems = loadedSale.Lines
                    .OfType<ISaleEventItemLine>()
                    .Where(ose => ose.ItemId.HasValue && !updatedItems.Contains(ose.ItemId.Value));
                
                // The removed-item query is evaluated inside the using block, while the read-only
                // unit of work is still open.
                this.ValidateItemChange(ds, removedItems, itemToUpdate).ForEach(errors.Add);
            }

            // Changing the category of a sale that already has payments is an error attached to
            // CategoryId.
            if (eventHasPaymentsSettled && eventBeingCategorised)
            {
                errors.Add(new ValidationResult
                {
                    BusinessObject = itemToUpdate,
                    Code = ValidationCodes.CannotCategoaliseSettledEvent,
                    Severity = Severity.Error,
                    PropertyName = "CategoryId"
                });
            }

            return errors;
        }

        /// <summary>
        /// Runs the update in its own transaction scope and summary session. Complete is reached
        /// only after SubmitChanges returns without throwing.
        /// </summary>
        public void UpdateDocumentAction(IEnumerable<int> ids, DocumentAction documentActionPerformed)
        {
            using (var txs = new HuxleyTransactionScope(this.CompanyFile.Connection as ISAPIConnection))
            {
                using (IUnitOfWork ds = this.CompanyFile.GetSummaryDataSession(false))
                {
                    UpdateDocumentAction(ds, ids, documentActionPerformed);
                    ds.SubmitChanges();
                }

                txs.Complete();
            }
        }

        /// <summary>
        /// Works inside the caller's session and submits nothing; the caller is responsible for
        /// submitting the changes.
        /// </summary>
        public void UpdateDocumentAction(IDataSession ds, IEnumerable<int> eventIds, DocumentAction documentActionPerformed)
        {
            SaleEventRepository.UpdateDocumentAction((IUnitOfWork)ds, eventIds, documentActionPerformed);
        }

        /// <summary>
        /// Returns how many sales the repository reported as updated. Notifications are sent only
        /// after the transaction scope has completed.
        /// </summary>
        public int UpdateOnlinePaymentMethod(DateTime cutoffDate, int onlinePaymentMethod)
        {
            
            // Any time on the cutoff day maps to midnight at the start of the next day, so the
            // bound passed on lies after the whole cutoff day.
            var exclusiveCutoffDate = cutoffDate.Date.AddDays(1);

            List<int> eventIds;
            using (var txs = new HuxleyTransactionScope(this.CompanyFile.Connection as ISAPIConnection))
            {
                using (var ds = this.CompanyFile.GetSummaryDataSession(false))
                {
                    eventIds = SaleEventRepository.UpdateOnlinePaymentMethod(ds, exclusiveCutoffDate, onlinePaymentMethod);
                    ds.SubmitChanges();
                }

                txs.Complete();
            }

            // The updated sales are reloaded by id and dispatched in a single notification; when
            // nothing was updated, no notification is sent.
            if (eventIds.Count > 0)
            {
                var updatedInvoices = GetMultipleItemsById(eventIds);
                this.CompanyFile.Application.CreateService<IPopeyeNotificationService>((ICompanyFile)this.CompanyFile)
                    .DispatchInvoicesEvent(updatedInvoices, "InvoicesUpdated");
            }
            return eventIds.Count;
        }

        /// <summary>
        /// The activity slip transaction service.
        /// </summary>
        private ISAPIActivitySlipTransactionService ActivitySlipTransactionService => _activitySlipTransactionService ??
                                                                                     (_activitySlipTransactionService =
                                                                                         this.CompanyFile.Application
                                                                                             .CreateService<IActivitySlipTransactionService>(
                                                                                                 this.CompanyFile) as
                                                                                         ISAPIActivitySlipTransactionService);


        /// <summary>
        /// The activity transaction service.
        /// </summary>
        private ISAPIActivityTransactionService ActivityTransactionService => _activityTransactionService ??
                                                                             (_activityTransactionService =
                                                                                 this.CompanyFile.Application
                                                                                     .CreateService<
                                                                                         IActivityTransactionService>(
                                                                                         this.CompanyFile) as
                                                                                 ISAPIActivityTransactionService);


        /// <summary>
        /// Like the two properties above, the service is created on first access and cached. If the
        /// created service does not implement the ISAPI interface, the as-cast yields null and
        /// creation is attempted again on the next access.
        /// </summary>
        private ISAPISaleOrderService SaleOrderService => _saleOrderService ?? (_saleOrderService =
                                                              this.CompanyFile.Application.CreateService<ISaleOrderService>(
                                                                  this.CompanyFile) as ISAPISaleOrderService);

        /// <summary>
        /// Gets the reversal slip transaction based on the original activity slip transaction.
        /// </summary>
        /// <param name="originalSlipTransaction">The original slip transaction.</param>
        /// <param name="saleEvent">The sale event.</param>
        private IActivitySlipTransaction GetReversalSlipTransaction(IActivitySlipTransaction originalSlipTransaction, IBusinessEventBase saleEvent)
        {
            // The reversal is dated at the sale's date and copies the customer and memo. Each line
            // negates the original amount and units, so a line of 50 for 2 units becomes -50 for
            // -2. The result is returned without being saved here.
            IActivitySlipTransaction reversalSlipTransaction = ActivitySlipTransactionService.GetNewItem();
            reversalSlipTransaction.ActivitySlipTransactionDate = saleEvent.DateOccurred;
            reversalSlipTransaction.CustomerId = originalSlipTransaction.CustomerId;
            reversalSlipTransaction.Memo = originalSlipTransaction.Memo;

            foreach (IActivitySlipTransactionLine originalStLine in originalSlipTransaction.Lines)
            {
                IActivitySlipTransactionLine newStLine = this.ActivitySlipTransactionService.GetNewLine(originalStLine.ActivitySlipId, -originalStLine.Amount, -originalStLine.Units);
                reversalSlipTransaction.Lines.Add(newStLine);
            }

            return reversalSlipTransaction;
        }
    }
}
