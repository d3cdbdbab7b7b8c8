/*
 * Posts, validates and maintains inventory adjustment events on top of the shared inventory event
 * base class. When an event is posted, each line yields an expense-side entry (from its finance
 * line) and an asset-side entry (from the item's asset account), both rounded to cents. Before a
 * delete, lines are grouped by item and location and then by item alone, and the quantity and
 * value left on hand after removal are checked against the negative-inventory preference. Event
 * identifiers come from the inventory adjustment identifier sequence, and insert and update fill a
 * blank EventId. Job and category clean-up clear the references and then save through the
 * no-validation update path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.Services.Accounting;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.Services.API.EntityServices;
using Component.Resources;
using VALNEVIK.Huxley.BusinessLayer;
using VALNEVIK.Huxley.BusinessLayer.API;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Core.HuxleyExceptions.DataServiceException;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.BusinessLayer.Entities.Lines;
using VALNEVIK.Huxley.BusinessLayer.Queries.BusinessEvent;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.ServiceModel;
using VALNEVIK.Huxley.BusinessLayer.Queries;
using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.BusinessLayer.Security.Authorisation;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.API.Services.Core.Core;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.Services.API.Events;
using VALNEVIK.Huxley.Services.API.Queries.BusinessEvent;
using VALNEVIK.Huxley.Services.API.EventManagement;
using VALNEVIK.Huxley.Services.Accounting.Core;

namespace VALNEVIK.Huxley.Services.Accounting.EventManagement
{
    [RegisterProfiledTypeAttribute(typeof (IInventoryAdjustmentEventService),
        ProductCode.Unspecified, ComplianceRegion.Unspecified)]
    [EndpointContract(typeof (IIntInventoryAdjustmentEventService))]
    public partial class InventoryAdjustmentEventService :
        InventoryEventManagementServiceBase<IInventoryAdjustmentEvent, ISAPIInventoryAdjustmentEvent,
            IInventoryAdjustmentEventLine>, ISAPIInventoryAdjustmentEventService
    {
        /// <summary>
        /// Each service instance registers its own lifecycle visitor, so visitor callbacks are
        /// bound to this instance and company file.
        /// </summary>
        public InventoryAdjustmentEventService(ICompanyFile companyFile) : base(companyFile)
        {
            var visitor = new InventoryAdjustmentEventLifeCycleVisitor(companyFile);
            LifeCycleVisitorList.RegisterVisitorToService(visitor, this);
        }

        /// <summary>
        /// Fetched from the repository factory on every access and cast to the adjustment-specific
        /// interface; a factory returning another repository type would throw InvalidCastException
        /// here.
        /// </summary>
        private IInventoryAdjustmentEventRepository InventoryAdjustmentEventRepository
        {
            get
            {
                return
                    (IInventoryAdjustmentEventRepository)CompanyFile.RepositoryFactory.GetRepository<ISAPIInventoryAdjustmentEvent>();
            }
        }

        public override bool HasEventsReferenceJobId(IDataSession ds, int jobId)
        {
            var events = InventoryAdjustmentEventRepository.GetInventoryAdjustmentByJobId(ds, jobId);
            return events.Any();
        }

        /// <summary>
        /// Only finance lines whose JobId equals the given job are cleared; other lines keep their
        /// jobs. Each event is saved without validation, so clearing a job cannot be blocked by
        /// unrelated validation failures on that event.
        /// </summary>
        public override void RemoveJobReferencedByEvents(IDataSession ds, int jobId)
        {
            var events = InventoryAdjustmentEventRepository.GetInventoryAdjustmentByJobId(ds, jobId);
            foreach (var evt in events)
            {
                foreach (var line in evt.Lines.OfType<IFinanceLine>())
                {
                    if (line.JobId == jobId)
                        line.JobId = null;
                }
                UpdateItemWithNoValidation(ds, evt);
            }
        }

        /// <summary>
        /// Uses the same category criterion as GetEventsReferenceCategoryId, but asks only for a
        /// count rather than loading the events.
        /// </summary>
        public override bool HasEventsReferenceCategoryId(IDataSession ds, int categoryId)
        {
            var query = new InventoryAdjustmentEventQuery();
            query.Add(new InventoryAdjustmentCategoryIdCriterion(categoryId));
            return InventoryAdjustmentEventRepository.GetItemCount(ds, query) > 0;
        }

        /// <summary>
        /// The event-level CategoryId is set to null and each event is saved without validation, as
        /// in the job clean-up above.
        /// </summary>
        public override void RemoveCategoryReferencedByEvents(IDataSession ds, int categoryId)
        {
            var evts = GetEventsReferenceCategoryId(ds, categoryId);
            foreach (var evt in evts)
            {
                evt.CategoryId = null;
                UpdateItemWithNoValidation(ds, evt);
            }
        }

        /// <summary>
        /// Both financial flags read a value already on the event; the event must implement the
        /// SAPI interface or the cast throws InvalidCastException.
        /// </summary>
        public override bool IsFinanciallyEditable(IInventoryAdjustmentEvent evt)
        {
            return ((ISAPIInventoryAdjustmentEvent)evt).IsFinanciallyEditable;
        }

        public override bool IsFinanciallyDeletable(IInventoryAdjustmentEvent evt)
        {
            return ((ISAPIInventoryAdjustmentEvent)evt).IsFinanciallyDeletable;
        }

        /// <summary>
        /// The journal takes the event's date, memo, EventId and 13-period flag, so the posted
        /// journal carries the adjustment's identity.
        /// </summary>
        protected override ISAPIJournalTransaction CreateJournalTransaction(IInventoryAdjustmentEvent accountingEvent)
        {
            var journal = (ISAPIJournalTransaction)JournalServiceInstance.GetNewJournalTransaction(SourceJournalType.InventoryAdjustment, accountingEvent.DateOccurred);
            journal.Description = accountingEvent.Memo;
            journal.EventIdentifier = accountingEvent.EventId;
            journal.Is13Period = accountingEvent.DateOccurredIs13Period;

            // For each line the expense entry is added before the asset entry, so the expense
            // side's zero-amount check only sees lines from earlier iterations.
            foreach (var line in accountingEvent.Lines)
            {
                CreateExpenseJournalLine(journal, line);
                CreateAssetJournalLine(journal, line);
            }

            return journal;
        }

        /// <summary>
        /// This method will create the Asset side journal.
        /// </summary>
        /// <param name="journalTransaction">The transaction object.</param>
        /// <param name="line">The line object.</param>
        protected void CreateAssetJournalLine(ISAPIJournalTransaction journalTransaction, IInventoryAdjustmentEventLine line)
        {
            // A new item service is created for every line, and an item that cannot be found
            // yields no asset line at all.
            var itemService = CompanyFile.Application.CreateService<IItemService>(CompanyFile);
            var item = itemService.GetItemById(line.ItemId.Value);
            if (item == null)
                return;

            var journalLine = CreateNewJournalLine((int)item.AssetAccountId, null, line.Description,
                                                   line.Amount.Value, 0, false);
            // Rounded to two places with midpoint away from zero, so 10.125 becomes 10.13 and
            // -10.125 becomes -10.13, matching the rounding applied on the expense side and in
            // delete validation.
            journalLine.Amount.Value = Math.Round(journalLine.Amount.Value, 2, MidpointRounding.AwayFromZero);
            JournalServiceInstance.AddLineIntoTransaction(journalTransaction, journalLine); 
        }

        /// <summary>
        /// This method will create the expense side journal.
        /// </summary>
        /// <param name="journalTransaction">The transaction object.</param>
        /// <param name="line">The line object.</param>
        protected void CreateExpenseJournalLine(ISAPIJournalTransaction journalTransaction, IInventoryAdjustmentEventLine line)
        {
            // Lines that are not finance lines contribute no expense entry; a null result from
            // CreateNewJournalLine is skipped as well.
            var l = line as IFinanceLine;
            if (l != null)
            {
                var journalLine = CreateNewJournalLine(l, true);
                if (journalLine != null)
                {
                    journalLine.Amount.Value = Math.Round(journalLine.Amount.Value, 2, MidpointRounding.AwayFromZero);
                    // A zero-amount line is dropped when the transaction already holds a zero line
                    // for the same account, so repeated zero lines do not pile up; non-zero lines
                    // always go on to consolidation.
                    if (journalTransaction.JournalLines.Where(
                        x => x.AccountId == journalLine.AccountId && x.Amount.Value == 0.0m).Count() > 0 && journalLine.Amount.Value == 0.0m)
                    {
                        return;
                    }
                    // Consolidation goes through the journal service rather than a plain add as on
                    // the asset side.
                    JournalServiceInstance.ConsolidateLineIntoTransaction(journalTransaction, journalLine);
                }
            }
        }
        
        private IEnumerable<ISAPIInventoryAdjustmentEvent> GetEventsReferenceCategoryId(IDataSession ds, int categoryId)
        {
            var query = new InventoryAdjustmentEventQuery();
            query.Add(new InventoryAdjustmentCategoryIdCriterion(categoryId));
            return InventoryAdjustmentEventRepository.GetItems(ds, query);
        }

        /// <summary>
        /// Gets a new instance of an inventory adjustment event line.
        /// </summary>
        /// <returns>A new adjustment event line.</returns>
        [RequiredFeature(ProductFeature.EventInventoryManagement)]
        public IInventoryAdjustmentEventLine GetNewLine()
        {
            // Authorization is checked here and again in the overload, and the unit of work is
            // disposed as soon as the new line is returned.
            Authorize();
            using (var unitOfWork = CompanyFile.GetNewUnitOfWork(false))
            {
                return GetNewLine(unitOfWork);
            }
        }

        /// <summary>
        /// Gets a new instance of an inventory adjustment event line.
        /// </summary>
        /// <param name="ds">The DataSession.</param>
        /// <returns>A new adjustment event line.</returns>
        [RequiredFeature(ProductFeature.EventInventoryManagement)]
        public ISAPIInventoryAdjustmentEventLine GetNewLine(IDataSession ds)
        {
            // The new line comes straight from the repository.
            Authorize();
            return InventoryAdjustmentEventRepository.GetNewLine();
        }

        /// <summary>
        /// Base validation results come first, then two passes that model the inventory left after
        /// the event's lines are removed.
        /// </summary>
        protected override IEnumerable<IValidationResult> PerformDeleteValidation(IDataSession ds, IInventoryAdjustmentEvent itemToDelete)
        {
            var validationResults = new List<IValidationResult>();
            
            validationResults.AddRange(base.PerformDeleteValidation(ds, itemToDelete));

            var evt = (ISAPIInventoryAdjustmentEvent) itemToDelete;

            var invPoolRepo =
                (IInventoryPoolRepository) CompanyFile.RepositoryFactory.GetRepository<ISAPIInventoryPool>();

            var itemRepository = (IItemRepository) CompanyFile.RepositoryFactory.GetRepository<ISAPIItem>();

            // The company preference decides whether a shortfall is a hard per-item error or is
            // gathered into one critical summary result.
            var isNegativeInventoryAllowed =
                ((IIntCompanyPreferences)
                    CompanyFile.Application.CreateService<ICompanyPreferencesService>(CompanyFile).GetPreferences())
                    .AllowNegativeInventory;

            // First pass: only lines with both an item and a location, grouped by that pair with
            // their unit counts summed. The query is deferred and runs in the foreach below.
            var items = evt.Lines.Where(l => l.ItemId.HasValue && l.LocationId.HasValue)
                .GroupBy(line => new {line.ItemId, line.LocationId}, (newKey, lines) => new
                {
                    Key = newKey,
                    Count = lines.Sum(l => l.UnitCount)
                });

            var invPoolService = (ISAPIInventoryPoolService)
                                             CompanyFile.Application.CreateService<IInventoryPoolService>(CompanyFile);

            // Second pass groups by item alone, summing unit counts and per-line amounts rounded
            // to cents.
            var itemGroupWithLines = evt.Lines
                .GroupBy(line => line.ItemId,
                         (newKey, lines) => new
                                                {
                                                    Key = newKey,
                                                    TotalCount = lines.Sum(l => l.UnitCount),
                                                    TotalAmount = lines.Sum(l => Math.Round(l.Amount.Value, 2, MidpointRounding.AwayFromZero))
                                                });

            var locationRepository = (ILocationRepository)CompanyFile.RepositoryFactory.GetRepository<ISAPILocation>();

            // With more than one location in the company file, the location-aware validation codes
            // are used.
            var allowMultipleLocation = locationRepository.ItemCount(ds) > 1;

            var negativeValidationResults = new List<IInventoryValidationResult>();

            // Created at most once; its Parameters hold the same list that later shortfalls are
            // added to, so shortfalls found after it is created still appear in it.
            ValidationResult summaryValidationResult = null;

            foreach (var invItem in items)
            {
                //single item qtyOnHand
                double qtyOnHand = invPoolRepo.GetQuantityOnHandForPurchasesAndAdjustmentsByLocation(ds, invItem.Key.ItemId.Value,
                                                                                      invItem.Key.LocationId.Value);

                var key = invItem.Key;
                // For example, 3 on hand at a location and a group count of 5 gives -2, which is
                // flagged. A result of zero or more, or a group whose net count is zero or
                // negative, is skipped.
                double resultQty = qtyOnHand - (double)invItem.Count;

                if (resultQty >= 0 || resultQty >= qtyOnHand)
                    continue;
                // The first matching line is attached to the result so the message can point at a
                // line on the event.
                var evtLine = ((ISAPIInventoryAdjustmentEvent)itemToDelete).Lines.FirstOrDefault(
                x => x.ItemId == invItem.Key.ItemId && x.LocationId == invItem.Key.LocationId);

                // Without negative inventory, each short item and location pair gets its own error
                // carrying the item number.
                if (!isNegativeInventoryAllowed)
                {
                    validationResults.Add(new ValidationResult
                    {
                        BusinessObject = evtLine,
                        Code = allowMultipleLocation ? ValidationCodes.DeleteInventoryAdjustmentEventNegativeInventoryNotAllowedWithLocation : ValidationCodes.DeleteInventoryAdjustmentEventNegativeInventoryNotAllowed,
                        Parameters = new object[] {itemRepository.GetItemNumberByItemId(ds, invItem.Key.ItemId.Value)}
                    });
                    
                    continue;
                }

                if (summaryValidationResult == null)
                {
                    summaryValidationResult = new ValidationResult
                        {
                            BusinessObject = evtLine,
                            Code =
                                allowMultipleLocation
                                    ? ValidationCodes.DeleteInventoryAdjustmentEventReceiptWithLocation
                                    : ValidationCodes.DeleteInventoryAdjustmentEventReceipt,
                            Severity = Severity.Critical,
                            Parameters =
                                new object[] {negativeValidationResults}
                        };
                    validationResults.Add(summaryValidationResult);
                }

                // With negative inventory allowed, the pair is only recorded in the list shared
                // with the summary result.
                var validationResult = new InventoryValidationResult
                {
                    ItemId = key.ItemId.Value,
                    LocationId = key.LocationId.Value,
                };

                negativeValidationResults.Add(validationResult);
            }

            foreach (var invItem in itemGroupWithLines)
            {
                var key = invItem.Key;
                // Quantity and value on hand are item-wide here, not per location.
                double qtyOnHand = invPoolService.GetQuantityOnHandForPurchasesAndAdjustments(key.Value);

                double itemCount = qtyOnHand -
                               (double)invItem.TotalCount;

                // Value left after removal: for instance 50 on hand less a rounded line total of
                // 60 gives -10.
                decimal itemValue =
                    invPoolService.GetCurrentValueOnHandForPurchasesAndAdjustments(key.Value) -
                    invItem.TotalAmount;

                var evtLine = ((ISAPIInventoryAdjustmentEvent)itemToDelete).Lines.FirstOrDefault(
                x => x.ItemId == invItem.Key);

                // Quantity left above zero with value below zero is reported under both
                // preferences, but only the not-allowed code carries the item number.
                if (!isNegativeInventoryAllowed)
                {
                    if (itemCount > 0 && itemValue < 0)
                    {
                        validationResults.Add(new ValidationResult
                        {
                            BusinessObject = evtLine,
                            Code = ValidationCodes.DeleteInventoryAdjustmentEventItemCountOrCostNegativeNotAllowed,
                            Parameters = new object[] { itemRepository.GetItemNumberByItemId(ds, invItem.Key.Value) }
                        });
                    }
                        
                }
                else
                {
                    if (itemCount > 0 && itemValue < 0)
                    {
                        //cost < 0 & qty > 0
                        validationResults.Add(new ValidationResult
                        {
                            BusinessObject = evtLine,
                            Code = ValidationCodes.DeleteInventoryAdjustmentEventItemCountOrCostNegativeAllowed
                        });
                    }
                    // Only when negative inventory is allowed is a negative quantity with positive
                    // value reported, under the credit code.
                    if (itemCount < 0 && itemValue > 0)
                    {
                        //cost > 0 & qty < 0
                        validationResults.Add(new ValidationResult
                        {
                            BusinessObject = evtLine,
                            Code = ValidationCodes.DeleteInventoryAdjustmentEventItemCountOrCostCredit
                        });
                    }
                }
                // Checked under either preference: removing the lines leaves zero quantity but a
                // non-zero value, for example 4 on hand, 4 removed and 0.50 value remaining.
                if (itemCount == 0 && itemValue != 0)
                {
                    //cost != 0 && qty == 0
                    validationResults.Add(new ValidationResult
                                              {
                                                  BusinessObject = evtLine,
                                                  Code =
                                                      ValidationCodes.
                                                      DeleteInventoryAdjustmentEventItemCostExistedZeroCount,
                                                  Parameters =
                                                      new object[]
                                                          {
                                                              itemRepository.GetItemNumberByItemId(ds, key.Value)
                                                          }
                                              });
                }
            }
            
            return validationResults;
        }

        /// <summary>
        /// Base delete handling runs first, then the repository removes reversal references to the
        /// deleted event's Id.
        /// </summary>
        protected override void OnDeleteEvent(IDataSession ds, IInventoryAdjustmentEvent eventToDelete)
        {
            base.OnDeleteEvent(ds, eventToDelete);
            RemoveReversalReferenceToEvent(ds, eventToDelete);
        }

        private void RemoveReversalReferenceToEvent(IDataSession ds, IInventoryAdjustmentEvent eventToDelete)
        {
            InventoryAdjustmentEventRepository.RemoveReversalReferenceToEvent(ds, eventToDelete.Id);
        }
        
        /// <summary>
        /// The reversal built by the base class is linked back to the original through
        /// ReversedInventoryAdjustmentEventId and starts with IsDeposited set to false.
        /// </summary>
        public override IInventoryAdjustmentEvent GetReversal(IInventoryAdjustmentEvent originalEvent)
        {
            var reverseEvt = (ISAPIInventoryAdjustmentEvent) base.GetReversal(originalEvent);
            reverseEvt.ReversedInventoryAdjustmentEventId = originalEvent.Id;
            reverseEvt.IsDeposited = false;
            return reverseEvt;
        }

        private ICashReceiptEventRepository CashReceiptEventRepository
        {
            get { return (ICashReceiptEventRepository) CompanyFile.RepositoryFactory.GetRepository<ISAPICashReceiptEvent>(); }
        }

        /// <summary>
        /// A caller that already knows the bank-deposit status passes it in to avoid a repository
        /// query; null means the repository is asked. Either way, being in a deposit makes the
        /// event not financially editable.
        /// </summary>
        public override bool EstablishIsFinanciallyEditable(IDataSession ds, IInventoryAdjustmentEvent evt, bool? isIncludedInBankDeposit)
        {
            if (isIncludedInBankDeposit.HasValue)
            {
                if (isIncludedInBankDeposit.Value)
                    return false;
            }
            else
            {
                if (CashReceiptEventRepository.IsIncludedInBankDeposit(ds, (ISAPIBusinessEvent)evt))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// A new event is always deletable; a saved one is not deletable once it is found in a bank
        /// deposit.
        /// </summary>
        public override bool EstablishIsFinanciallyDeletable(IDataSession ds, IInventoryAdjustmentEvent evt)
        {
            if (!evt.IsNew)
            {
                if (CashReceiptEventRepository.IsIncludedInBankDeposit(ds, (ISAPIBusinessEvent)evt))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Reads the next formatted inventory adjustment identifier through a summary data session
        /// and does not call the increment method used by insert and update.
        /// </summary>
        public string GetNextEventId()
        {
            using (var ds = CompanyFile.GetSummaryDataSession(true))
            {
                var identifierSequenceSvc =
                    CompanyFile.Application.CreateService<ISAPIIdentifierSequenceService>(CompanyFile);
                return identifierSequenceSvc.GetNextFormattedValue(ds, IdentifierSequenceEventType.InventoryAdjustment);
            }
        }

        /// <summary>
        /// On update only a blank EventId is filled, taking the next incremented sequence value; an
        /// existing identifier is left unchanged.
        /// </summary>
        protected override void OnBeforeUpdateValidation(IDataSession ds, IInventoryAdjustmentEvent item)
        {
            var identifierSequenceSvc =
                CompanyFile.Application.CreateService<ISAPIIdentifierSequenceService>(CompanyFile);
            if (string.IsNullOrEmpty(item.EventId))
                item.EventId = identifierSequenceSvc.IncrementAndReturnFormattedValue(ds,
                                                                                      IdentifierSequenceEventType
                                                                                          .InventoryAdjustment);
        }

        /// <summary>
        /// On insert a blank EventId takes the next incremented value, while a supplied EventId is
        /// written back into the sequence through SetSequenceValue.
        /// </summary>
        protected override void OnBeforeInsertValidation(IDataSession ds, IInventoryAdjustmentEvent item)
        {
            var identifierSequenceSvc =
                CompanyFile.Application.CreateService<ISAPIIdentifierSequenceService>(CompanyFile);
            
            if (string.IsNullOrEmpty(item.EventId))
                item.EventId = identifierSequenceSvc.IncrementAndReturnFormattedValue(ds,
                                                                                      IdentifierSequenceEventType
                                                                                          .InventoryAdjustment);
            else
                identifierSequenceSvc.SetSequenceValue(ds, IdentifierSequenceEventType.InventoryAdjustment, item.EventId);
        }

        /// <summary>
        /// The line's LocationId is overwritten with the company's default location whether or not
        /// it already had one.
        /// </summary>
        protected void SetDefaultLocationOnLine(IDataSession ds, IInventoryAdjustmentEventLine line)
        {
            var locationService =
                CompanyFile.Application.CreateService<ISAPILocationService>(CompanyFile);


            line.LocationId = locationService.GetDefaultLocationId(ds);
        }
    }
}
