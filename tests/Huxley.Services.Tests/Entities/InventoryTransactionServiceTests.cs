/*
 * Checks that the inventory services track units and value as stock is adjusted in and out, and
 * that an item with units on hand can't be deleted. The helpers build an inventoried item with an
 * asset account. They then post adjustments through the inventory transaction service, each in its
 * own unit of work. The pool service is read afterwards for quantity, average cost and value.
 * Items persist across tests in the shared class fixture, and each test creates its own item under
 * its own number.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.ValidationFramework;
using Xunit;

namespace Huxley.Services.Tests.Entities
{
    public class InventoryTransactionServiceTests : IClassFixture<TestCompanyFile>
    {
        private readonly TestCompanyFile _file;

        public InventoryTransactionServiceTests(TestCompanyFile file)
        {
            _file = file;
        }

        private T Service<T>()
        {
            return _file.Application.CreateService<T>(_file.CompanyFile);
        }

        private int DetailAccount(AccountType type)
        {
            // Picks the first postable account of the given type; First throws
            // InvalidOperationException if the company file has none.
            return Service<IAccountService>().GetAllItems().First(a => a.AccountType == type && a.IsPostable).Id;
        }

        private int NewInventoriedItem(string number)
        {
            var items = Service<IItemService>();
            var item = items.GetNewItem();
            item.ItemNumber = number;
            item.ItemName = "Stocked " + number;
            // The result of MakeInventoried replaces the original reference, and that returned
            // item is the one given the asset account and saved.
            item = items.MakeInventoried(item, true);
            item.AssetAccountId = DetailAccount(AccountType.Asset);
            return items.InsertItem(item).Id;
        }

        /// <summary>Adjusts units of the item in (positive) or out (negative) at a unit cost, outside any event.</summary>
        private IList<ISAPIInventoryTransaction> Adjust(int itemId, double quantity, decimal unitCost)
        {
            // The cast exposes CreateAdjustItemTransaction, which works inside a unit of work the
            // caller opens and submits.
            var transactions = (ISAPIInventoryTransactionService)Service<IInventoryTransactionService>();
            using (var uow = _file.CompanyFile.GetNewUnitOfWork(false))
            {
                // The total passed is quantity times unit cost, for example -5 × 2.50 = -12.50 for
                // a removal. ToList runs the creation while the unit of work is still open and
                // before its changes are submitted.
                var made = transactions.CreateAdjustItemTransaction(uow, new List<ISAPIInventoryTransaction>(), new DateTime(2025, 3, 1), null,
                    quantity, unitCost, (decimal)quantity * unitCost, DetailAccount(AccountType.Asset), DetailAccount(AccountType.CostOfSales), itemId, 0).ToList();
                uow.SubmitChanges();
                return made;
            }
        }

        [Fact]
        public void UnitsAdjustedInAndOut_LeaveTheRestOnHand_AtTheirAverageCost()
        {
            var itemId = NewInventoriedItem("INV-1");
            Adjust(itemId, 10, 2.00m);
            Adjust(itemId, 10, 3.00m);
            // Ten units at 2.00 and ten at 3.00 make 20 units worth 50, an average of 2.50. Taking
            // 5 out at that cost leaves 15 units worth 15 × 2.50 = 37.50, which is what the
            // asserts below expect.
            var taken = Adjust(itemId, -5, 2.50m);

            var pools = Service<IInventoryPoolService>();
            Assert.Equal(15, pools.GetQuantityOnHandByItem(itemId));
            Assert.Equal(2.50m, pools.GetAverageOrLastKnownCostForItem(itemId));
            Assert.Equal(37.50m, pools.GetCurrentValueOnHandForPurchasesAndAdjustments(itemId));
            // The transactions returned for the removal are expected to add up to the 5 units
            // taken out.
            Assert.Equal(-5, taken.Sum(t => t.Quantity));
        }
    
        [Fact]
        public void ItemWithUnitsOnHand_IsNotDeleted()
        {
            var itemId = NewInventoriedItem("INV-2");
            Adjust(itemId, 4, 1.00m);

            // With 4 units on hand, the delete is expected to fail validation rather than remove
            // the item.
            var error = Assert.Throws<HuxleyValidationException>(() => Service<IItemService>().DeleteItem(itemId));

            Assert.Contains(error.ValidationResults, r => r.Code == ValidationCodes.CannotDeleteItemWithPositiveQOH);
            // The refused delete must leave the item readable.
            Assert.NotNull(Service<IItemService>().GetItemById(itemId));
        }
    }
}
