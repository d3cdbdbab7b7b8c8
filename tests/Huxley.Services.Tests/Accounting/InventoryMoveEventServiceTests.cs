/*
 * Tests moving stock between two locations. The helpers create a location, find the first postable
 * account of a given type, and make an inventoried item. They stock that item by posting an
 * adjustment at a unit cost of 3.00 in its own unit of work. One test moves 4 of 10 units and
 * checks the quantities at each location and in total. The other uses lines that do not cancel out
 * and expects a validation error with the stock left unchanged.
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

namespace Huxley.Services.Tests.Accounting
{
    public class InventoryMoveEventServiceTests : IClassFixture<TestCompanyFile>
    {
        private readonly TestCompanyFile _file;

        public InventoryMoveEventServiceTests(TestCompanyFile file)
        {
            _file = file;
        }

        /// <summary>
        /// Resolves a service for the fixture's company file, asking the application again on each
        /// call.
        /// </summary>
        private T Service<T>()
        {
            return _file.Application.CreateService<T>(_file.CompanyFile);
        }

        private int DetailAccount(AccountType type)
        {
            // Takes the first postable account of the type in whatever order GetAllItems returns.
            // First throws if the chart has none.
            return Service<IAccountService>().GetAllItems().First(a => a.AccountType == type && a.IsPostable).Id;
        }

        private int NewLocation(string identifier)
        {
            var locations = Service<ILocationService>();
            var location = locations.GetNewItem();
            location.Identifier = identifier;
            location.Name = "Store " + identifier;
            return locations.InsertItem(location).Id;
        }

        /// <summary>
        /// Creates the item, then gives it stock at the location through an adjustment posted
        /// directly with the inventory transaction service.
        /// </summary>
        private int NewStockedItem(string number, int locationId, double units)
        {
            var items = Service<IItemService>();
            var item = items.MakeInventoried(items.GetNewItem(), true);
            item.ItemNumber = number;
            item.ItemName = "Stocked " + number;
            item.AssetAccountId = DetailAccount(AccountType.Asset);
            var itemId = items.InsertItem(item).Id;
            var transactions = (ISAPIInventoryTransactionService)Service<IInventoryTransactionService>();
            using (var uow = _file.CompanyFile.GetNewUnitOfWork(false))
            {
                // The value passed is units times 3.00, so 10 units give 30.00. ToList enumerates
                // the returned sequence, so any work it defers runs before SubmitChanges.
                transactions.CreateAdjustItemTransaction(uow, new List<ISAPIInventoryTransaction>(), new DateTime(2026, 8, 1), null,
                    units, 3.00m, (decimal)units * 3.00m, DetailAccount(AccountType.Asset), DetailAccount(AccountType.CostOfSales), itemId, locationId).ToList();
                uow.SubmitChanges();
            }
            return itemId;
        }

        [Fact]
        public void Move_TakesUnitsOutOfOneLocation_IntoTheOther()
        {
            var from = NewLocation("MV-A");
            var to = NewLocation("MV-B");
            var itemId = NewStockedItem("MOVE-1", from, 10);
            var service = Service<IInventoryMoveEventService>();
            var move = service.GetNewItem();
            move.DateOccurred = new DateTime(2026, 8, 5);
            move.Memo = "restock front";
            var outLine = service.GetNewLine();
            outLine.ItemId = itemId;
            outLine.LocationId = from;
            // The out and in lines are for the same item and cancel each other: -4 plus 4 is zero.
            outLine.UnitCount = -4;
            var inLine = service.GetNewLine();
            inLine.ItemId = itemId;
            inLine.LocationId = to;
            inLine.UnitCount = 4;
            move.Lines.Add(outLine);
            move.Lines.Add(inLine);

            var saved = service.InsertItem(move);

            var pools = Service<IInventoryPoolService>();
            // The source had 10 and gave 4, leaving 6. The target now holds 4, and the item's
            // total stays at 10 because a move only shifts units between locations.
            Assert.Equal(6, pools.GetQuantityOnHandByItemIdAndLocationId(itemId, from));
            Assert.Equal(4, pools.GetQuantityOnHandByItemIdAndLocationId(itemId, to));
            Assert.Equal(10, pools.GetQuantityOnHandByItem(itemId));
            Assert.Equal(2, service.GetItemById(saved.Id).Lines.Count);
        }
    
        [Fact]
        public void Move_ThatTakesOutMoreThanItPutsIn_IsRefused()
        {
            var from = NewLocation("MV-C");
            var to = NewLocation("MV-D");
            var itemId = NewStockedItem("MOVE-2", from, 5);
            var service = Service<IInventoryMoveEventService>();
            var move = service.GetNewItem();
            move.DateOccurred = new DateTime(2026, 8, 5);
            var outLine = service.GetNewLine();
            outLine.ItemId = itemId;
            outLine.LocationId = from;
            // Only 3 units go out while just 2 come in, so the lines sum to -1 and the move does
            // not balance.
            outLine.UnitCount = -3;
            var inLine = service.GetNewLine();
            inLine.ItemId = itemId;
            inLine.LocationId = to;
            inLine.UnitCount = 2;
            move.Lines.Add(outLine);
            move.Lines.Add(inLine);

            // InsertItem is expected to throw the balance error rather than save the move.
            var error = Assert.Throws<HuxleyValidationException>(() => service.InsertItem(move));

            Assert.Contains(error.ValidationResults, r => r.Code == ValidationCodes.InventoryMoveEventNotBalance);
            // The source still holds all 5 units, which shows the refused move changed no stock.
            Assert.Equal(5, Service<IInventoryPoolService>().GetQuantityOnHandByItemIdAndLocationId(itemId, from));
        }
    }
}
