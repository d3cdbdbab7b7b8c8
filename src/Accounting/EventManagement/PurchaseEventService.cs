/*
 * Manages purchase events: it creates new event lines, sets tax codes, numbers events from an
 * identifier sequence, previews journal postings, and checks and performs deletions. Each
 * GetNew*Line call runs Authorize before asking PurchaseEventRepository for a line. Every SetTax
 * overload ends in a new PurchaseEventSetTaxHelper. Event ids come from
 * ISAPIIdentifierSequenceService: on insert an id is drawn or recorded, and on update or delete an
 * id is handed back when it changes or goes away. Delete validation adds payment, link and
 * inventory checks to the base checks, and OnDeleteEvent then reverses the event's effect on card
 * balances and activity.
 */
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.Services.Accounting;
using VALNEVIK.Huxley.Services.Accounting.EventManagement.PurchaseEvent;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.Services.Accounting.Helpers;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.EventManagement;
using VALNEVIK.Huxley.Services.Accounting.Core;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.Services.API.Events;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.BusinessLayer.Utilities;
using VALNEVIK.Huxley.ServiceModel;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Accounting.EventManagement
{
    [RegisterProfiledType(typeof(IPurchaseEventService), ProductCode.ANY, ComplianceRegion.ANY)]
    [EndpointContract(typeof(IIntPurchaseEventService))]
    public partial class PurchaseEventService : InventoryBaseTransferEventManagementService<IPurchaseEvent, ISAPIPurchaseEvent, IPurchaseEventItemLine>, ISAPIPurchaseEventService, IIntPurchaseEventService
    {
        private ICompanyPreferencesService _companyPreferencesService = null;

        /// <summary>
        /// Registers exactly one InventoryPurchaseEventLifeCycleVisitor built from the same company
        /// file, so the service has a default life-cycle visitor.
        /// </summary>
        public PurchaseEventService(ICompanyFile cf)
               : base(cf)
        {
            var debitMemoLifeCycleVisitor = new InventoryPurchaseEventLifeCycleVisitor(cf);
            LifeCycleVisitorList.RegisterVisitorToService(debitMemoLifeCycleVisitor, this);
        }

        /// <summary>
        /// Registers each supplied visitor in order and adds no default one. An empty sequence
        /// leaves no visitors registered, and a null sequence throws at the foreach.
        /// </summary>
        public PurchaseEventService(ICompanyFile cf, IEnumerable<IEventLifeCycle<IPurchaseEvent>> lifeCycleVisitors)
            : base(cf)
        {
            foreach (var lifeCycleVisitor in lifeCycleVisitors)
            {
                LifeCycleVisitorList.RegisterVisitorToService(lifeCycleVisitor, this);
            }
        }

        #region ISAPIEventManagementService<IPurchaseEvent> Members

        /// <summary>
        /// Every GetNew*Line method follows the same pattern. Authorize runs first, so an
        /// unauthorized caller never reaches the repository.
        /// </summary>
        public IPurchaseEventLine GetNewLine()
        {
            Authorize();
            return PurchaseEventRepository.GetNewLine();
        }

        public IPurchaseEventItemLine GetNewItemLine()
        {
            Authorize();
            return PurchaseEventRepository.GetNewItemLine();
        }

        public IPurchaseEventFreightLine GetNewFreightLine()
        {
            Authorize();
            return PurchaseEventRepository.GetNewFreightLine();
        }

        public IPurchaseEventMiscellaneousLine GetNewMiscellaneousLine()
        {
            Authorize();
            return PurchaseEventRepository.GetNewMiscellaneousLine();
        }

        public IPurchaseEventProfessionalLine GetNewProfessionalLine()
        {
            Authorize();
            return PurchaseEventRepository.GetNewProfessionalLine();
        }

        public IPurchaseEventSubTotalLine GetNewSubTotalLine()
        {
            Authorize();
            return PurchaseEventRepository.GetNewSubTotalLine();
        }

        public IPurchaseEventHeaderLine GetNewHeaderLine()
        {
            Authorize();
            return PurchaseEventRepository.GetNewHeaderLine();
        }

        /// <summary>Returns a new instance of an IPurchaseEventHistoricalLine</summary>
        /// <returns>A new IPurchaseEventHistoricalLine</returns>
        public IPurchaseEventHistoricalLine GetNewHistoricalLine()
        {
            Authorize();
            return PurchaseEventRepository.GetNewHistoricalLine();
        }

        #endregion

        #region IPurchaseEventService Members

        ///<summary>
        /// Method to set the tax code on a line. This method will update all other tax amounts
        /// based on the new tax code.
        /// If there are other lines that are selected with this line, each line's tax code
        /// will be set and the recalculations will be performed.
        ///</summary>
        public IPurchaseEvent SetTax(IPurchaseEvent purchaseEvent, int lineIndex, ITaxCode taxCode)
        {
            // Passes null metadata, which resolves to the four-argument public SetTaxLocally
            // overload. That overload adds reapportionTaxes = true before calling the helper.
            return this.SetTaxLocally(purchaseEvent, lineIndex, taxCode, null);
        }

        public IPurchaseEvent SetTax(IPurchaseEvent purchaseEvent, int lineIndex, ITaxCode taxCode, decimal taxInclusiveAmount)
        {
            // Five arguments with a decimal fourth resolve to the public overload taking
            // taxInclusiveAmount and metadata. That overload forwards with reapportionTaxes =
            // true.
            return this.SetTaxLocally(purchaseEvent, lineIndex, taxCode, taxInclusiveAmount, null);
        }

        public IPurchaseEvent SetTaxLocally(IPurchaseEvent purchaseEvent, int lineIndex, ITaxCode taxCode,
                                            IDictionary<int, ITaxCode> taxCodeMetaData)
        {
            return this.SetTaxLocally(purchaseEvent, lineIndex, taxCode, taxCodeMetaData, true);
        }

        public IPurchaseEvent SetTaxLocally(IPurchaseEvent purchaseEvent, int lineIndex, ITaxCode taxCode,
                                            decimal taxInclusiveAmount, IDictionary<int, ITaxCode> taxCodeMetaData)
        {
            return this.SetTaxLocally(purchaseEvent, lineIndex, taxCode, taxInclusiveAmount, taxCodeMetaData, true);
        }

        private IPurchaseEvent SetTaxLocally(IPurchaseEvent purchaseEvent, int lineIndex, ITaxCode taxCode,
                                            IDictionary<int, ITaxCode> taxCodeMetaData, bool reapportionTaxes)
        {
            // A new helper is built on every call from Application and CompanyFile, so no tax
            // state carries over between SetTax calls.
            var helper = new PurchaseEventSetTaxHelper(Application, CompanyFile);
            return helper.SetTax(purchaseEvent, lineIndex, taxCode, taxCodeMetaData, reapportionTaxes);
        }

        private IPurchaseEvent SetTaxLocally(IPurchaseEvent purchaseEvent, int lineIndex, ITaxCode taxCode,
                                   decimal taxInclusiveAmount, IDictionary<int, ITaxCode> taxCodeMetaData,
                                   bool reapportionTaxes)
        {
            // Same as the overload above, but also passes taxInclusiveAmount to the helper's
            // SetTax overload that takes it.
            var helper = new PurchaseEventSetTaxHelper(Application, CompanyFile);
            return helper.SetTax(purchaseEvent, lineIndex, taxCode, taxInclusiveAmount, taxCodeMetaData, reapportionTaxes);
        }

        #endregion

        public string GetNextEventId()
        {
            // Bills and miscellaneous purchases read separate sequences, PurchaseBill here and
            // PurchaseMiscellaneous below. The value comes from GetNextFormattedValue, while
            // saving a new event uses IncrementAndReturnFormattedValue.
            return this.GetSequenceNumber(IdentifierSequenceEventType.PurchaseBill);
        }

        public string GetNextMiscEventId()
        {
            return this.GetSequenceNumber(IdentifierSequenceEventType.PurchaseMiscellaneous);
        }

        private string GetSequenceNumber(IdentifierSequenceEventType eventType)
        {
            // The summary data session opened here is disposed as soon as the formatted value is
            // returned.
            using (IUnitOfWork uow = this.CompanyFile.GetSummaryDataSession(true))
            {
                return ((ICompanyFile)CompanyFile).Application.CreateService<ISAPIIdentifierSequenceService>((ICompanyFile)this.CompanyFile).GetNextFormattedValue(uow, eventType);
            }
        }

        public override IEnumerable<IJournalTransaction> PreviewEvent(IPurchaseEvent item)
        {
            IPurchaseEvent preview = item;
            // Reversals go to the base preview as passed in. Every other event is previewed from
            // its Clone, and DistributeRemainders runs on the financial lines of that clone rather
            // than on the caller's item.
            if (!item.IsReversal) // property not supported on reversals
            {
                preview = ((ISAPIPurchaseEvent)item).Clone();
                DistributeRemainderHelper.DistributeRemainders(preview.Lines.OfType<PurchaseEventFinancialLine>(), preview);
            }
            return base.PreviewEvent(preview);
        }
        
        protected override void OnBeforeUpdateValidation(IDataSession ds, IPurchaseEvent item)
        {
            var sequenceType = item.GetIdentifierSequenceEventType();
            var identifierSequenceService = ((ICompanyFile)CompanyFile).Application.CreateService<ISAPIIdentifierSequenceService>((ICompanyFile)CompanyFile);
            // If the user changed the id after loading, for example from 00000123 to 00000130, the
            // first-loaded 00000123 is handed to SetSequenceValueIfEqualsLastNumber. Unlike
            // insert, the new id is not passed to SetSequenceValue.
            if (((ISAPIPurchaseEvent)item).FirstLoadedEventId != item.EventId)
            {
                identifierSequenceService.SetSequenceValueIfEqualsLastNumber(ds, sequenceType, ((ISAPIPurchaseEvent)item).FirstLoadedEventId);
            }

            // This runs after the check above. If the id was cleared, the old id is offered back
            // first and then a fresh id is drawn by incrementing the sequence.
            if (string.IsNullOrEmpty(item.EventId))
            {
                item.EventId = identifierSequenceService.IncrementAndReturnFormattedValue(ds, sequenceType);
            }
        }

        protected override void OnBeforeInsertValidation(IDataSession ds, IPurchaseEvent item)
        {
            AllocateEventId(ds, item);
        }

        /// <summary>
        /// An empty id draws the next sequence value. An id the user supplied is passed to
        /// SetSequenceValue, so the sequence is given that id instead of being incremented.
        /// </summary>
        private void AllocateEventId(IDataSession ds, IPurchaseEvent item)
        {
            var sequenceType = item.GetIdentifierSequenceEventType();
            var identifierSequenceService = ((ICompanyFile)CompanyFile).Application.CreateService<ISAPIIdentifierSequenceService>((ICompanyFile)CompanyFile);
            if (string.IsNullOrEmpty(item.EventId))
            {
                item.EventId = identifierSequenceService.IncrementAndReturnFormattedValue(ds, sequenceType);
            }
            else
            {
                identifierSequenceService.SetSequenceValue(ds, sequenceType, item.EventId);
            }

        }

        protected override IEnumerable<IValidationResult> PerformDeleteValidation(IDataSession ds, IPurchaseEvent itemToDelete)
        {
            // The base class's results come first, and the purchase-specific checks below only
            // append to them. The list is returned whole and never cut short.
            var validationResults = new List<IValidationResult>();
            validationResults.AddRange(base.PerformDeleteValidation(ds, itemToDelete));
            
            // If payment is already applied, the || skips AnyEventsLinkedToPurchase and its
            // data-session query. At most one DeleteLinkedVoucher result is added.
            if (EventHasPaymentApplied(itemToDelete) || AnyEventsLinkedToPurchase(ds, itemToDelete))
            {
                validationResults.Add(new ValidationResult()
                {
                    BusinessObject = itemToDelete,
                    Code = ValidationCodes.DeleteLinkedVoucher
                });
                
            }
            
            // The inventory checks run only when the event has lines. Preferences are read only on
            // this path.
            if (itemToDelete.Lines.Any())
            {
                bool allowNegativeInventory = CompanyPreferencesService.GetPreferences().AllowNegativeInventory;

                // Only item lines with an ItemId are grouped, one group per item and location,
                // with UnitCount and Amount.Value summed. For example, item 5 at location 2 on two
                // lines of 3 and 4 units, worth 30 and 40, gives one group with QtyTotal 7 and
                // AmtTotal 70.
                var itemQtiesByLocation = from l in itemToDelete.Lines.OfType<IPurchaseEventItemLine>() where l.ItemId.HasValue
                                              group l by new {l.ItemId, l.LocationId} into g
                                              select new 
                                              {
                                                  Key = new {ItemId = g.Key.ItemId, LocationId = g.Key.LocationId},
                                                  QtyTotal = g.Sum(l => l.UnitCount),
                                                  AmtTotal = g.Sum(l => l.Amount.Value)                                              
                                              };
                var itemRepository = (IItemRepository)CompanyFile.RepositoryFactory.GetRepository<ISAPIItem>();
                var inventoryPoolService = (ISAPIInventoryPoolService)((ICompanyFile)CompanyFile).Application.CreateService<IInventoryPoolService>((ICompanyFile)CompanyFile);
                var inventoryPoolRepository = (IInventoryPoolRepository)CompanyFile.RepositoryFactory.GetRepository<ISAPIInventoryPool>();
                // More than one location counts as location tracking. This only chooses which
                // validation code is reported, not whether a check runs.
                bool locationTrackingEnabled = ((ILocationRepository)CompanyFile.RepositoryFactory.GetRepository<ISAPILocation>()).ItemCount(ds) > 1;
                var inventoryValidationResultList = new List<IInventoryValidationResult>();
                // Created lazily, at most once per delete. Its Parameters holds a reference to
                // inventoryValidationResultList, so item/location pairs added in later iterations
                // show up in the same warning.
                ValidationResult inventoryValidationResultContainer = null;
                foreach (var iqbl in itemQtiesByLocation)
                {
                    ISAPIItem item = itemRepository.GetItemById(ds, iqbl.Key.ItemId.Value);
                    // Items that are not both inventoried and purchased are skipped without any
                    // check. Their groups still need a non-null ItemId, because the item is
                    // fetched first.
                    if (item.IsInventoried && item.IsPurchased)
                    {
                        // The item-wide quantity is read as double, while the location quantity
                        // and value are decimal. Both quantity checks and value checks use the
                        // item-wide figures, and only the below-zero location check uses the
                        // per-location quantity.
                        double itemStockQty = (double)inventoryPoolRepository.GetQuantityOnHandByItem(ds, item.Id);
                        decimal itemStockQtyLocation = inventoryPoolService.GetQuantityOnHandByItemAndLocation(ds, item.Id, iqbl.Key.LocationId.Value);
                        decimal itemStockAmt = inventoryPoolRepository.GetCurrentValueByItemId(ds, item.Id);
                        // The after-delete figures subtract what this purchase brought in. For
                        // example, 10 on hand at the location minus a QtyTotal of 7 leaves 3,
                        // while 5 on hand would leave -2 and trip the location check. LocationId
                        // must have a value here because .Value is read.
                        decimal itemStockQtyLocationAfter = itemStockQtyLocation - iqbl.QtyTotal;
                        double itemStockQtyAfter = (itemStockQty - (double)iqbl.QtyTotal);
                        decimal itemStockAmtAfter = itemStockAmt - iqbl.AmtTotal;

                        object[] parameters = new object[] {item.ItemNumber};
                        // When negative inventory is not allowed, each failing condition adds its
                        // own result per item, with the item number as its only parameter and no
                        // Severity set.
                        if (!allowNegativeInventory)
                        {
                            // The location-tracking setting only chooses between
                            // LocationStockBelowZeroAfterEdit and DeleteStockBelowZero. The
                            // condition being tested is the same in both cases.
                            if (itemStockQtyLocationAfter < 0)
                            {
                                if (locationTrackingEnabled)
                                    validationResults.Add(new ValidationResult(){BusinessObject = itemToDelete, Code = ValidationCodes.LocationStockBelowZeroAfterEdit, Parameters = parameters});
                                else
                                    validationResults.Add(new ValidationResult() { BusinessObject = itemToDelete, Code = ValidationCodes.DeleteStockBelowZero, Parameters = parameters });
                            }
                            if (itemStockAmtAfter < 0)
                            {
                                validationResults.Add(new ValidationResult() { BusinessObject = itemToDelete, Code = ValidationCodes.InventoryValuationBelowZero, Parameters = parameters});
                            }
                            // The double quantity is compared exactly with zero. This condition
                            // appears in both branches, so it is reported whether or not negative
                            // inventory is allowed.
                            if (itemStockQtyAfter == 0d && itemStockAmtAfter != 0)
                            {
                                validationResults.Add(new ValidationResult() { BusinessObject = itemToDelete, Code = ValidationCodes.PurchaseDeleteWarnZeroQtyNonZeroAmt, Parameters = parameters});
                            }
                        }
                        else 
                        {
                            // When negative inventory is allowed, a location going below zero adds
                            // no per-item result. Instead the pair is added to the shared list
                            // behind a single Warning.
                            if (itemStockQtyLocationAfter < 0)
                            {
                                if (inventoryValidationResultContainer == null)
                                {
                                    inventoryValidationResultContainer = new ValidationResult()
                                    {
                                        BusinessObject = itemToDelete,
                                        Code = locationTrackingEnabled ? ValidationCodes.PurchaseDeleteWarnNegativeLocationInventory : ValidationCodes.PurchaseDeleteWarnNegativeInventory,
                                        Severity = Severity.Warning,
                                        Parameters = new object[] {inventoryValidationResultList}
                                    };
                                    validationResults.Add(inventoryValidationResultContainer);
                                }
                                var inventoryValidationResult = new InventoryValidationResult() { ItemId = iqbl.Key.ItemId.Value, LocationId = iqbl.Key.LocationId.Value };
                                inventoryValidationResultList.Add(inventoryValidationResult);
                            }
                            // Flags a positive remaining quantity left with a negative value.
                            if (itemStockQtyAfter > 0 && itemStockAmtAfter < 0)
                            {
                                validationResults.Add(new ValidationResult() { BusinessObject = itemToDelete, Code = ValidationCodes.PurchaseDeleteWarnNegativeQtyPositiveAmt, Parameters = parameters });
                            }
                            // Flags the opposite mismatch: a negative remaining quantity with a
                            // positive value.
                            if (itemStockQtyAfter < 0 && itemStockAmtAfter > 0)
                            {
                                validationResults.Add(new ValidationResult() { BusinessObject = itemToDelete, Code = ValidationCodes.PurchaseDeleteWarnPositiveQtyNegativeAmt, Parameters = parameters });
                            }
                            if (itemStockQtyAfter == 0d && itemStockAmtAfter != 0)
                            {
                                validationResults.Add(new ValidationResult() { BusinessObject = itemToDelete, Code = ValidationCodes.PurchaseDeleteWarnZeroQtyNonZeroAmt, Parameters = parameters});
                            }
                        }
                    }

                }

            }
            return validationResults;
        }

        /// <summary>
        /// Any non-zero amount, of either sign, in PaidToDate or AllocatedAmount counts as a
        /// payment applied.
        /// </summary>
        private static bool EventHasPaymentApplied(IPurchaseEvent purchaseEvent)
        {
            return purchaseEvent.PaidToDate.Value != 0m ||
                   purchaseEvent.AllocatedAmount.Value != 0m;
        }

        /// <summary>
        /// The base delete runs first, and then the event's effects are undone. At the end, the
        /// event's own id is handed to SetSequenceValueIfEqualsLastNumber, the same call the update
        /// path makes for a changed id.
        /// </summary>
        protected override void OnDeleteEvent(IDataSession ds, IPurchaseEvent eventToDelete)
        {
            ISAPIPurchaseEvent item = (ISAPIPurchaseEvent) eventToDelete;
            base.OnDeleteEvent(ds, item);
            if (item.CardId.HasValue)
            {
                // Card balances are adjusted by the negated inclusive amount. For example, a bill
                // of 110 passes -110.
                UpdateCardBalance(ds, item.CardId.Value, -item.InclusiveAmount.Value);
                if (item.ForeignCurrencyId.HasValue)
                {
                    // Only events in a foreign currency also adjust the foreign balance, with both
                    // the local and foreign inclusive amounts negated.
                    UpdateCardBalanceForeign(ds, item.CardId.Value, item.ForeignCurrencyId.Value, -item.InclusiveAmount.Value, -item.InclusiveAmountForeign);
                }
                // Activity is reversed using the amounts from when the event was loaded, with
                // freight excluded. For example, FirstLoadedAmount 100 and
                // FirstLoadedFreightAmount 10 pass -90, dated by DateOccurred.
                UpdateCardActivities(ds, item.CardId.Value, -(item.FirstLoadedAmount.Value - item.FirstLoadedFreightAmount), item.DateOccurred);
            }

            if (item.IsOverpaid) // overpayment - need to recalc card
            {
                // ClosedVoucherUpdateType.None is passed on this path.
                UpdateSupplierAverageDaysToPay(ds, item, ClosedVoucherUpdateType.None);
            }

            // remove reversal reference to the reversed event
            RemoveReversalReferenceToEvent(ds, item);

            // remove event reference to the linked event from event lines
            RemovePurchaseEventReference(ds, item);

            // reset identifier sequence value that was allocated to this event
            var sequenceType = eventToDelete.GetIdentifierSequenceEventType();
            ((ICompanyFile)CompanyFile).Application.CreateService<ISAPIIdentifierSequenceService>((ICompanyFile)CompanyFile).SetSequenceValueIfEqualsLastNumber(ds, sequenceType, eventToDelete.EventId);
        }

    }
}
