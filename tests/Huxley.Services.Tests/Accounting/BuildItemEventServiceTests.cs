/*
 * Runs build-item events end to end against a company file shared by the class fixture. Helpers
 * resolve services from that file, pick a postable account by type and create inventoried items.
 * They can also seed stock through an inventory adjustment committed in its own unit of work. Each
 * test assembles a build whose negative line takes components out and whose positive line puts the
 * built item in. It then checks the resulting on-hand quantities, cost and journal totals, or the
 * validation results. The file is shared, so each test uses its own item numbers, and a preference
 * set by one test stays set for later ones.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Accounting;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.ValidationFramework;
using Xunit;

namespace Huxley.Services.Tests.Accounting
{
    /// <summary>
    /// IClassFixture gives every test in this class the same TestCompanyFile instance, so data
    /// created by one test is visible to the next.
    /// </summary>
    public class BuildItemEventServiceTests : IClassFixture<TestCompanyFile>
    {
        private readonly TestCompanyFile _file;

        public BuildItemEventServiceTests(TestCompanyFile file)
        {
            _file = file;
        }

        /// <summary>
        /// Every call asks the application for a fresh service bound to the fixture's company file;
        /// nothing is cached between calls.
        /// </summary>
        private T Service<T>()
        {
            return _file.Application.CreateService<T>(_file.CompanyFile);
        }

        /// <summary>
        /// First throws InvalidOperationException if the file has no postable account of the
        /// requested type; a non-postable header account of that type is never chosen.
        /// </summary>
        private int DetailAccount(AccountType type)
        {
            return Service<IAccountService>().GetAllItems().First(a => a.AccountType == type && a.IsPostable).Id;
        }

        /// <summary>
        /// Creates an inventoried item and, only when units is above zero, stocks it at unitCost.
        /// For example, 10 units at 2.00 posts an adjustment worth 20.00.
        /// </summary>
        private int NewStockedItem(string number, double units, decimal unitCost)
        {
            var items = Service<IItemService>();
            // MakeInventoried is applied to the new item before any fields are set, so the item is
            // inserted as stocked.
            var item = items.MakeInventoried(items.GetNewItem(), true);
            item.ItemNumber = number;
            item.ItemName = "Stocked " + number;
            item.AssetAccountId = DetailAccount(AccountType.Asset);
            var itemId = items.InsertItem(item).Id;
            // Zero or negative units skip the adjustment entirely, which leaves an item with
            // nothing on hand, as the built kits need.
            if (units > 0)
            {
                // The cast to the service-side interface is needed because
                // CreateAdjustItemTransaction is reached through ISAPIInventoryTransactionService,
                // not the public one.
                var transactions = (ISAPIInventoryTransactionService)Service<IInventoryTransactionService>();
                using (var uow = _file.CompanyFile.GetNewUnitOfWork(false))
                {
                    // The total is units times unitCost, with units cast to decimal first to keep
                    // decimal precision. ToList enumerates the result before SubmitChanges, so any
                    // deferred work in the sequence has run by then. The stock is debited to the
                    // asset account against cost of sales and placed at the default location.
                    transactions.CreateAdjustItemTransaction(uow, new List<ISAPIInventoryTransaction>(), new DateTime(2026, 8, 1), null,
                        units, unitCost, (decimal)units * unitCost, DetailAccount(AccountType.Asset), DetailAccount(AccountType.CostOfSales), itemId, _file.Application.CreateService<ILocationService>(_file.CompanyFile).GetDefaultLocationId()).ToList();
                    // Without SubmitChanges the unit of work is disposed uncommitted, and the item
                    // would start with nothing on hand.
                    uow.SubmitChanges();
                }
            }
            return itemId;
        }

        [Fact]
        public void Build_TakesComponentsOut_PutsTheBuiltItemIn_AndPostsItsJournal()
        {
            // The component starts with 10 units at 2.00 each, and the kit starts with none.
            var component = NewStockedItem("PART-1", 10, 2.00m);
            var built = NewStockedItem("KIT-1", 0, 0m);
            var service = (ISAPIBuildItemEventService)Service<IBuildItemEventService>();
            var build = (IBuildItemEvent)service.GetNewItem();
            build.DateOccurred = new DateTime(2026, 8, 6);
            build.Memo = "kits";
            // GetNewLine is called through dynamic, so it binds at run time on the concrete
            // service object rather than on the interface the variable is typed as.
            var taken = ((dynamic)service).GetNewLine();
            taken.ItemId = component;
            taken.AccountId = DetailAccount(AccountType.Asset);
            taken.LocationId = _file.Application.CreateService<ILocationService>(_file.CompanyFile).GetDefaultLocationId();
            // A negative unit count and amount mark this line as taking stock out: 4 units at 2.00
            // gives -8.
            taken.UnitCount = -4m;
            taken.UnitAmount = 2.00m;
            taken.Amount.Value = -8m;
            var made = ((dynamic)service).GetNewLine();
            made.ItemId = built;
            made.AccountId = DetailAccount(AccountType.Asset);
            made.LocationId = _file.Application.CreateService<ILocationService>(_file.CompanyFile).GetDefaultLocationId();
            // One kit is made at 8.00, exactly the 8 taken out in components, so the build nets to
            // zero.
            made.UnitCount = 1m;
            made.UnitAmount = 8.00m;
            made.Amount.Value = 8m;
            build.Lines.Add(taken);
            build.Lines.Add(made);

            // InsertItem saves the build and returns the stored event; its Id is used below to
            // find the journal.
            var saved = service.InsertItem(build);

            var pools = Service<IInventoryPoolService>();
            // The component falls from 10 to 10 - 4 = 6, and the kit rises from 0 to 1.
            Assert.Equal(6, pools.GetQuantityOnHandByItem(component));
            Assert.Equal(1, pools.GetQuantityOnHandByItem(built));
            // With one unit received at 8.00 and none before, the kit's average cost is 8.00.
            Assert.Equal(8.00m, pools.GetAverageOrLastKnownCostForItem(built));
            // Single asserts that exactly one journal transaction was posted for the build.
            var journal = Service<IJournalService>().GetTransactionsByEvent(saved.Id).Single();
            Assert.Equal(SourceJournalType.Inventory, journal.SourceJournalType);
            // Credits and debits both total 8, so the posted journal balances.
            Assert.Equal(8m, journal.JournalLines.Where(l => l.IsCredit).Sum(l => l.Amount.Value));
            Assert.Equal(8m, journal.JournalLines.Where(l => !l.IsCredit).Sum(l => l.Amount.Value));
        }

        [Fact]
        public void Build_TakingMoreComponentsThanOnHand_WhereNegativeInventoryIsAllowed_IsSavedWithTheWarning()
        {
            // The preference is changed through a cast to the concrete CompanyPreferences and
            // written back with SetPreferences. It stays on in the shared file for any test that
            // runs afterwards.
            var preferencesService = Service<ICompanyPreferencesService>();
            var preferences = (CompanyPreferences)preferencesService.GetPreferences();
            preferences.AllowNegativeInventory = true;
            preferencesService.SetPreferences(preferences);
            // Only 2 units are stocked, so taking 4 goes 2 below zero.
            var component = NewStockedItem("PART-2", 2, 2.00m);
            var built = NewStockedItem("KIT-2", 0, 0m);
            var service = (ISAPIBuildItemEventService)Service<IBuildItemEventService>();
            var build = (IBuildItemEvent)service.GetNewItem();
            build.DateOccurred = new DateTime(2026, 8, 7);
            // Each tuple gives an item, its unit count and its amount: the component at -4 units
            // for -8, and the kit at 1 unit for 8.
            foreach (var (itemId, units, amount) in new[] { (component, -4m, -8m), (built, 1m, 8m) })
            {
                var line = ((dynamic)service).GetNewLine();
                line.ItemId = itemId;
                line.AccountId = DetailAccount(AccountType.Asset);
                line.LocationId = _file.Application.CreateService<ILocationService>(_file.CompanyFile).GetDefaultLocationId();
                line.UnitCount = units;
                line.UnitAmount = 2.00m;
                line.Amount.Value = amount;
                build.Lines.Add(line);
            }

            // The out overload returns the validation results alongside the saved item; an Id
            // above zero shows the build was stored despite the shortfall.
            Assert.True(service.InsertItem(build, out var results).Id > 0);

            // Exactly one result is expected: the negative-component code at Warning severity, not
            // Error, because negative inventory is allowed.
            Assert.Equal((ValidationCodes.TakingToCreateBuildItemEventCannotBecomeNegative, Severity.Warning), results.Select(r => (r.Code, r.Severity)).Single());
            // The component ends at 2 - 4 = -2 units on hand.
            Assert.Equal(-2, Service<IInventoryPoolService>().GetQuantityOnHandByItem(component));
        }
    }
}
