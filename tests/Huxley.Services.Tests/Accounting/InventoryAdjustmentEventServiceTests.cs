/*
 * Exercises the inventory adjustment service, which changes the stock of inventoried items and
 * posts the value of that change. Helpers create an inventoried item on the first postable asset
 * account and build adjustment lines whose amount is units times unit cost, charged to the first
 * postable cost of sales account. Each test saves an adjustment and checks its effects through
 * other services: quantity on hand and cost from the inventory pool, the journal, inventory
 * transactions and item activity. All tests share one company file, so a preference changed in one
 * test stays set for the rest of the class.
 */
using System;
using System.Linq;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Accounting;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.ValidationFramework;
using Xunit;

namespace Huxley.Services.Tests.Accounting
{
    public class InventoryAdjustmentEventServiceTests : IClassFixture<TestCompanyFile>
    {
        private readonly TestCompanyFile _file;

        public InventoryAdjustmentEventServiceTests(TestCompanyFile file)
        {
            _file = file;
        }

        /// <summary>
        /// Each call requests a fresh service from the fixture's application for its company file;
        /// T names the service interface.
        /// </summary>
        private T Service<T>()
        {
            return _file.Application.CreateService<T>(_file.CompanyFile);
        }

        /// <summary>
        /// Takes the first account of the given type that can be posted to, so repeated calls
        /// return the same account as long as the chart of accounts is unchanged.
        /// </summary>
        private int DetailAccount(AccountType type)
        {
            return Service<IAccountService>().GetAllItems().First(a => a.AccountType == type && a.IsPostable).Id;
        }

        /// <summary>
        /// MakeInventoried returns the item to keep working with, so its result replaces the
        /// variable before the asset account is set; the inserted item's record id is returned.
        /// </summary>
        private int NewInventoriedItem(string number)
        {
            var items = Service<IItemService>();
            var item = items.GetNewItem();
            item.ItemNumber = number;
            item.ItemName = "Stocked " + number;
            item = items.MakeInventoried(item, true);
            item.AssetAccountId = DetailAccount(AccountType.Asset);
            return items.InsertItem(item).Id;
        }

        /// <summary>
        /// GetNewLine is reached through dynamic, so the line's members are resolved at run time
        /// and a wrong member name fails only when the test runs. For 8 units at 2.50 the line
        /// amount is 20.
        /// </summary>
        private dynamic NewLine(IInventoryAdjustmentEventService service, int itemId, decimal units, decimal unitCost)
        {
            var line = ((dynamic)service).GetNewLine();
            line.ItemId = itemId;
            line.LocationId = _file.Application.CreateService<ILocationService>(_file.CompanyFile).GetDefaultLocationId();
            line.UnitCount = units;
            line.UnitAmount = unitCost;
            line.Amount.Value = units * unitCost;
            line.AccountId = DetailAccount(AccountType.CostOfSales);
            return line;
        }

        [Fact]
        public void Adjustment_PutsUnitsInStock_AndPostsItsJournal()
        {
            var itemId = NewInventoriedItem("ADJ-1");
            var service = Service<IInventoryAdjustmentEventService>();
            var adjustment = service.GetNewItem();
            adjustment.DateOccurred = new DateTime(2026, 8, 4);
            adjustment.Memo = "stocktake";
            adjustment.Lines.Add(NewLine(service, itemId, 8m, 2.50m));

            var saved = service.InsertItem(adjustment);

            // No identifier was set on the adjustment, so a non-empty one shows the service
            // assigned it on insert.
            Assert.False(string.IsNullOrEmpty(saved.EventId));
            Assert.Equal(8, Service<IInventoryPoolService>().GetQuantityOnHandByItem(itemId));
            Assert.Equal(2.50m, Service<IInventoryPoolService>().GetAverageOrLastKnownCostForItem(itemId));
            var journal = Service<IJournalService>().GetTransactionsByEvent(saved.Id).Single();
            Assert.Equal(SourceJournalType.InventoryAdjustment, journal.SourceJournalType);
            // The 20 of stock added is debited to the item's asset account and credited to the
            // cost of sales account that the line names.
            Assert.Equal(20m, journal.JournalLines.Single(l => l.AccountId == DetailAccount(AccountType.Asset) && !l.IsCredit).Amount.Value);
            Assert.Equal(20m, journal.JournalLines.Single(l => l.AccountId == DetailAccount(AccountType.CostOfSales) && l.IsCredit).Amount.Value);
            Assert.Single(Service<IInventoryTransactionService>().GetTransactionsByEventId(saved.Id));
        }
    
        [Fact]
        public void Adjustment_PuttingUnitsInStock_WhereNegativeInventoryIsAllowed_IsSavedWithoutAWarning()
        {
            // The preferences are cast to the concrete type to set AllowNegativeInventory, and the
            // change is saved back through SetPreferences.
            var preferencesService = Service<ICompanyPreferencesService>();
            var preferences = (CompanyPreferences)preferencesService.GetPreferences();
            preferences.AllowNegativeInventory = true;
            preferencesService.SetPreferences(preferences);
            var itemId = NewInventoriedItem("ADJ-2");
            var service = Service<IInventoryAdjustmentEventService>();
            var adjustment = service.GetNewItem();
            adjustment.DateOccurred = new DateTime(2026, 8, 5);
            adjustment.Lines.Add(NewLine(service, itemId, 3m, 2.00m));

            // This overload also hands back the validation results; adding 3 units must leave them
            // empty.
            Assert.True(service.InsertItem(adjustment, out var results).Id > 0);

            Assert.Empty(results);
        }

        [Fact]
        public void Adjustment_OfAnItemNotKeptInStock_IsRefused()
        {
            // The variable named service holds an item created without MakeInventoried, so it is
            // not kept in stock.
            var items = Service<IItemService>();
            var service = items.GetNewItem();
            service.ItemNumber = "SVC-1";
            service.ItemName = "Labour";
            var itemId = items.InsertItem(service).Id;
            var adjustments = Service<IInventoryAdjustmentEventService>();
            var adjustment = adjustments.GetNewItem();
            adjustment.DateOccurred = new DateTime(2026, 8, 4);
            adjustment.Lines.Add(NewLine(adjustments, itemId, 1m, 1m));

            // A line for such an item makes InsertItem throw a validation exception that carries
            // the NotInventoriedItem code.
            var error = Assert.Throws<HuxleyValidationException>(() => adjustments.InsertItem(adjustment));

            Assert.Contains(error.ValidationResults, r => r.Code == ValidationCodes.NotInventoriedItem);
        }

        [Fact]
        public void Adjustment_OfTwoLinesOfAnItemAtDifferentCosts_AddsTheirValueToTheItemsActivity()
        {
            var itemId = NewInventoriedItem("ADJ-3");
            var service = Service<IInventoryAdjustmentEventService>();
            var adjustment = service.GetNewItem();
            adjustment.DateOccurred = new DateTime(2026, 8, 4);
            adjustment.Lines.Add(NewLine(service, itemId, 2m, 5m));
            adjustment.Lines.Add(NewLine(service, itemId, 3m, 7m));

            service.InsertItem(adjustment);

            // Both lines of the same item add to its activity: 2 at 5 is 10 and 3 at 7 is 21,
            // giving 5 units worth 31.
            var activity = Service<IItemActivityService>().GetItemActivityByYearIndexAndItemId(itemId, 2027);
            Assert.Equal((5m, 31m), (activity.TotalQuantity, activity.TotalAmount));
        }
    }
}
