/*
 * Exercises the item service on the shared fixture. The tests cover saving, updating and deleting
 * items with their sold, purchased and inventoried details, and validation of duplicate numbers,
 * auto-build settings and image size. They also check the per-month activity that adjustments and
 * sales post for an item. The Make methods return the item to keep using, so their result is
 * assigned back each time. The last test builds its own company file because it starts a new
 * financial year, which would otherwise change the file every other test shares.
 */
using System;
using System.Linq;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Accounting;
using VALNEVIK.Huxley.API.Services.Entities;
using Xunit;

namespace Huxley.Services.Tests.Entities
{
    public class ItemServiceTests : IClassFixture<TestCompanyFile>
    {
        private readonly TestCompanyFile _file;

        public ItemServiceTests(TestCompanyFile file)
        {
            _file = file;
        }

        private IItemService Service
        {
            get { return _file.Application.CreateService<IItemService>(_file.CompanyFile); }
        }

        /// <summary>
        /// Returns the id of the first postable account of the given type.
        /// </summary>
        private int DetailAccount(AccountType type)
        {
            return _file.Application.CreateService<IAccountService>(_file.CompanyFile).GetAllItems()
                .First(a => a.AccountType == type && a.IsPostable).Id;
        }

        /// <summary>
        /// Looks up a tax code by its code and returns the id. The code must exist in the fixture,
        /// or the result is dereferenced and fails.
        /// </summary>
        private int TaxCode(string code)
        {
            return _file.Application.CreateService<ITaxCodeService>(_file.CompanyFile).GetTaxCodeByCode(code).Id;
        }

        [Fact]
        public void SoldItem_IsSaved_ReadBackByNumber_AndDeleted()
        {
            var item = Service.GetNewItem();
            item.ItemNumber = "WID-1";
            item.ItemName = "Widget";
            item = Service.MakeSold(item, true);
            item.SoldItem.BaseSellingPrice = 12.50m;
            item.SoldItem.SellTaxCodeId = TaxCode("N-T");
            item.IncomeAccountId = DetailAccount(AccountType.Income);
            item = Service.InsertItem(item);

            var saved = Service.GetItemByNumber("WID-1");
            Assert.True(saved.IsSold);
            Assert.False(saved.IsInventoried);
            // Here the default price of a sold item is its base selling price, 12.50.
            Assert.Equal(12.50m, Service.GetDefaultPriceForItem(saved.SoldItem));
            Assert.Contains(Service.GetAllItems(), i => i.ItemNumber == "WID-1");

            Service.DeleteItem(saved.Id);
            Assert.Null(Service.GetItemByNumber("WID-1"));
        }
    
        [Fact]
        public void UpdatedItem_KeepsItsChangedBuyingSellingAndStockDetails()
        {
            var item = Service.GetNewItem();
            item.ItemNumber = "UPD-1";
            item.ItemName = "Gadget";
            // Inventoried, purchased and sold are switched on in turn, each call working on the
            // item the previous one returned, so all three detail sets exist before they are
            // filled.
            item = Service.MakeSold(Service.MakePurchased(Service.MakeInventoried(item, true), true), true);
            item.AssetAccountId = DetailAccount(AccountType.Asset);
            item.IncomeAccountId = DetailAccount(AccountType.Income);
            item.CostOfSalesAccountId = DetailAccount(AccountType.Expense);
            item.PurchasedItem.BuyTaxCodeId = TaxCode("GST");
            item.SoldItem.SellTaxCodeId = TaxCode("N-T");
            item.PurchasedItem.StandardCost = 5m;
            item.SoldItem.BaseSellingPrice = 9m;
            var id = Service.InsertItem(item).Id;

            var saved = Service.GetItemById(id);
            saved.ItemName = "Gadget II";
            saved.PurchasedItem.StandardCost = 6m;
            saved.PurchasedItem.RestockingAlertLevel = 20;
            saved.SoldItem.BaseSellingPrice = 11m;
            Service.UpdateItem(saved);

            var read = Service.GetItemById(id);
            Assert.Equal("Gadget II", read.ItemName);
            // The three changed values are compared as one tuple: standard cost 6, restocking
            // alert level 20 and base selling price 11.
            Assert.Equal((6m, (double?)20, (decimal?)11m), (read.PurchasedItem.StandardCost, read.PurchasedItem.RestockingAlertLevel, read.SoldItem.BaseSellingPrice));
        }

        [Fact]
        public void SecondItemWithTheSameNumber_IsRefused()
        {
            var first = Service.GetNewItem();
            first.ItemNumber = "DUP-1";
            first.ItemName = "First";
            Service.InsertItem(first);

            var second = Service.GetNewItem();
            second.ItemNumber = "DUP-1";
            second.ItemName = "Second";
            // The second item reuses the number DUP-1, so the insert is refused with
            // ItemNumberNotUniqueException.
            var error = Assert.Throws<HuxleyValidationException>(() => Service.InsertItem(second));

            Assert.Contains(error.ValidationResults, r => r.Code == ValidationCodes.ItemNumberNotUniqueException);
        }

        [Fact]
        public void AutoBuild_OfUnknownItem_BuildingNothing_IsRefusedWithBothReasons()
        {
            var autoBuild = Service.GetNewItemAutoBuild();
            autoBuild.BuiltInventoriedItemId = 9999;
            autoBuild.QuantityBuilt = 0;

            // The unknown item id and the zero quantity both fail, and both codes are expected in
            // one exception. Validation therefore collects every failure before throwing.
            var error = Assert.Throws<HuxleyValidationException>(() => Service.SetItemAutoBuild(autoBuild));

            Assert.Contains(error.ValidationResults, r => r.Code == ValidationCodes.BuiltInventoriedItemIdNotFound);
            Assert.Contains(error.ValidationResults, r => r.Code == ValidationCodes.ValueTooSmall);
        }
    
        [Fact]
        public void ItemImage_IsKeptWithTheItem_AndATooLargeOneIsRefused()
        {
            var item = Service.GetNewItem();
            item.ItemNumber = "PIC-1";
            item.ItemName = "Pictured";
            var itemId = Service.InsertItem(item).Id;

            var image = Service.GetNewItemImage(itemId);
            image.ItemImage = new byte[] { 1, 2, 3 };
            Service.SetItemImage(image);
            Assert.Equal(new byte[] { 1, 2, 3 }, Service.GetItemImage(itemId).ItemImage);

            var tooLarge = Service.GetNewItemImage(itemId);
            // 200001 bytes is expected to exceed the allowed image size, so this save is refused
            // with ImageTooBig.
            tooLarge.ItemImage = new byte[200001];
            var error = Assert.Throws<HuxleyValidationException>(() => Service.SetItemImage(tooLarge));
            Assert.Contains(error.ValidationResults, r => r.Code == ValidationCodes.ImageTooBig);
        }

        [Fact]
        public void ItemActivity_OfAnAugustAdjustmentAndASeptemberSale_IsFiledInTheirMonths()
        {
            var item = Service.GetNewItem();
            item.ItemNumber = "ACT-1";
            item.ItemName = "Monthly";
            item = Service.MakeInventoried(Service.MakeSold(item, true), true);
            item.AssetAccountId = DetailAccount(AccountType.Asset);
            item.CostOfSalesAccountId = DetailAccount(AccountType.CostOfSales);
            item.IncomeAccountId = DetailAccount(AccountType.Income);
            item.SoldItem.SellTaxCodeId = TaxCode("N-T");
            var itemId = Service.InsertItem(item).Id;
            var locationId = _file.Application.CreateService<ILocationService>(_file.CompanyFile).GetDefaultLocationId();
            var adjustments = _file.Application.CreateService<IInventoryAdjustmentEventService>(_file.CompanyFile);
            var adjustment = adjustments.GetNewItem();
            adjustment.DateOccurred = new DateTime(2026, 8, 4);
            // GetNewLine is called through dynamic, so it is bound at run time. A changed
            // signature only shows up when the test runs.
            var line = ((dynamic)adjustments).GetNewLine();
            line.ItemId = itemId;
            line.LocationId = locationId;
            line.UnitCount = 8m;
            line.UnitAmount = 2.50m;
            // 8 units at 2.50 gives the 20 set as the line amount.
            line.Amount.Value = 20m;
            line.AccountId = DetailAccount(AccountType.CostOfSales);
            adjustment.Lines.Add(line);
            adjustments.InsertItem(adjustment);
            var sales = _file.Application.CreateService<ISaleEventService>(_file.CompanyFile);
            var sale = sales.GetNewItem();
            sale.DateOccurred = new DateTime(2026, 9, 10);
            sale.AccountId = 11;
            sale.CardId = _file.NewCustomer("ACT-CUS");
            var saleLine = sales.GetNewItemLine();
            saleLine.ItemId = itemId;
            saleLine.LocationId = locationId;
            saleLine.UnitCount = 3;
            saleLine.UnitAmount.Value = 5m;
            saleLine.AccountId = DetailAccount(AccountType.Income);
            // 3 units at 5 gives the 15 set as the line amount.
            saleLine.Amount.Value = 15m;
            sale.Lines.Add(saleLine);
            sales.InsertItem(sale);

            var activity = _file.Application.CreateService<IItemActivityService>(_file.CompanyFile).GetItemActivityByYearIndexAndItemId(itemId, 2027);

            // Period 1 holds the 8 units added by the August adjustment, period 2 holds the 3
            // units sold in September as minus 3, and period 12 holds nothing.
            Assert.Equal((8m, -3m, 0m), (activity.PeriodQty[1], activity.PeriodQty[2], activity.PeriodQty[12]));
        }

        [Fact]
        public void ItemActivity_PostedToAnEarlierYearWithNoRecord_IsInTheLaterYearsOpeningBalances()
        {
            using (var file = new TestCompanyFile())
            {
                // Local helper bound to this test's own file rather than the shared fixture. It
                // returns the first postable account of a type.
                int Account(AccountType type) => file.Service<IAccountService>().GetAllItems().First(a => a.AccountType == type && a.IsPostable).Id;
                var items = file.Service<IItemService>();
                var item = items.MakeInventoried(items.GetNewItem(), true);
                item.ItemNumber = "YR-1";
                item.ItemName = "Yearly";
                item.AssetAccountId = Account(AccountType.Asset);
                var itemId = items.InsertItem(item).Id;
                // Starting the new financial year must report success before the adjustments are
                // posted.
                Assert.True(file.Service<VALNEVIK.Huxley.API.Services.System.IStartNewFinancialYearService>().StartNewFinancialYear(file.CompanyFile.AccountingProperties.LastFiscalMonth, false));
                var adjustments = file.Service<IInventoryAdjustmentEventService>();
                // The adjustment of 8 units in the later year is posted first, then the earlier
                // one of 4 units. Each line amount is units times 2.50.
                foreach (var (date, units) in new[] { (new DateTime(2027, 8, 4), 8m), (new DateTime(2026, 3, 4), 4m) })
                {
                    var adjustment = adjustments.GetNewItem();
                    adjustment.DateOccurred = date;
                    var line = ((dynamic)adjustments).GetNewLine();
                    line.ItemId = itemId;
                    line.LocationId = file.Service<ILocationService>().GetDefaultLocationId();
                    line.UnitCount = units;
                    line.UnitAmount = 2.50m;
                    line.Amount.Value = units * 2.50m;
                    line.AccountId = Account(AccountType.CostOfSales);
                    adjustment.Lines.Add(line);
                    adjustments.InsertItem(adjustment);
                }

                var activity = (VALNEVIK.Huxley.Services.API.Entities.ISAPIItemActivity)file.Service<IItemActivityService>().GetItemActivityByYearIndexAndItemId(itemId, 2028);

                // The balances hold only the earlier posting, 4 units worth 4 × 2.50 = 10. The 8
                // units posted inside the year being read are not part of its opening balance.
                Assert.Equal((10m, 4m), (activity.Balance, activity.QtyBalance));
            }
        }
    }
}
