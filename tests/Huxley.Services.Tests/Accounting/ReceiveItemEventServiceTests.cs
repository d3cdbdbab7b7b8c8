/*
 * Tests receiving ordered stock before it is billed, using the extension helpers on the test
 * company file. The first test receives an order of 4 units at 5 each and checks the stock on
 * hand, the costs and the accrual journal. The second bills a received order and checks that the
 * receipt is reversed, so the units are counted once. The third uses up most of the received units
 * and checks that deleting the receipt is refused.
 */
using System;
using System.Linq;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Accounting;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.DataAccessLayer;
using VALNEVIK.Huxley.Services.API.Events;
using VALNEVIK.Huxley.ValidationFramework;
using Xunit;

namespace Huxley.Services.Tests.Accounting
{
    public class ReceiveItemEventServiceTests : IClassFixture<TestCompanyFile>
    {
        private readonly TestCompanyFile _file;

        public ReceiveItemEventServiceTests(TestCompanyFile file)
        {
            _file = file;
        }

        [Fact]
        public void ReceiveItems_FromAnOrder_PutsTheUnitsInStockAtTheirCost_AndPostsTheAccrual()
        {
            var itemId = _file.NewStockItem("RCV-1");
            var order = _file.NewOrder("PO0101", itemId, 4m, 5m);
            var service = _file.Service<IReceiveItemEventService>();

            // The receipt is built from the order, so it takes the order's item, units and cost.
            var saved = service.InsertItem(service.GetNewReceiveItemFromPurchaseOrder(order));

            var read = service.GetItemByOrderId(order.Id);
            Assert.Equal(saved.Id, read.Id);
            Assert.Equal(4m, read.Lines.Single().UnitCount);
            Assert.Equal(4, _file.Service<IInventoryPoolService>().GetQuantityOnHandByItem(itemId));
            // Both the pool's cost and the item's standard cost become the order's unit cost of 5.
            Assert.Equal(5m, _file.Service<IInventoryPoolService>().GetAverageOrLastKnownCostForItem(itemId));
            Assert.Equal(5m, _file.Service<IItemService>().GetItemById(itemId).PurchasedItem.StandardCost);
            var journal = _file.Service<IJournalService>().GetTransactionsByEvent(saved.Id).Single();
            Assert.Equal(SourceJournalType.ReceiveItems, journal.SourceJournalType);
            // 4 units at 5 give 20. That amount is credited to the accrual account and debited to
            // the first postable asset account, which both the order line and the item use.
            Assert.Equal(20m, journal.JournalLines.Single(l => l.AccountId == _file.Accrual() && l.IsCredit).Amount.Value);
            Assert.Equal(20m, journal.JournalLines.Single(l => l.AccountId == _file.DetailAccount(AccountType.Asset) && !l.IsCredit).Amount.Value);
        }

        [Fact]
        public void ConvertToBill_OfAReceivedOrder_ReversesTheReceipt_SoTheUnitsAreCountedOnce()
        {
            var itemId = _file.NewStockItem("RCV-2");
            var order = _file.NewOrder("PO0102", itemId, 3m, 8m);
            var received = _file.Receive(order);
            var purchases = _file.Service<IPurchaseEventService>();

            // GetPurchaseEvent builds the bill from the order, and the test fills in its id, date,
            // account and supplier before saving it.
            var bill = purchases.GetPurchaseEvent(order);
            bill.EventId = "PB0102";
            bill.DateOccurred = new DateTime(2026, 9, 5);
            bill.AccountId = _file.Accrual();
            bill.CardId = _file.NewSupplier("Stock Supplier", "SUP-RCV");
            var saved = purchases.InsertItem(bill);

            Assert.Equal(order.Id, purchases.GetItemById(saved.Id).SourcePurchaseOrderId);
            // The quantity stays at 3 instead of 6, because billing reverses the receipt's units.
            Assert.Equal(3, _file.Service<IInventoryPoolService>().GetQuantityOnHandByItem(itemId));
            // Once the order is billed, the original receipt is expected to be no longer
            // financially editable.
            Assert.False(((ISAPIBusinessEvent)_file.Service<IReceiveItemEventService>().GetItemById(received.Id)).IsFinanciallyEditable);
            // The reversal is found by its ReversedReceiveItemEventId column, so the table is
            // queried directly. The cast expects the unit of work to be a HuxleyDataContext.
            using (var uow = (HuxleyDataContext)_file.CompanyFile.GetNewUnitOfWork(true))
            {
                var reversal = uow.GetTable<ReceiveItemEvent>().Single(r => r.ReversedReceiveItemEventId == received.Id);
                // The reversal takes back the 3 received units.
                Assert.Equal(-3m, reversal.ReceiveItemEventLines.Single().UnitCount);
            }
        }
    
        [Fact]
        public void DeleteItem_OfAReceiptWhoseUnitsAreGone_IsRefused_AsTheStockWouldGoNegative()
        {
            _file.SetChangeableTransactions(true);
            var itemId = _file.NewStockItem("RCV-3");
            var received = _file.Receive(_file.NewOrder("PO0103", itemId, 4m, 5m));
            var adjustments = _file.Service<IInventoryAdjustmentEventService>();
            var adjustment = adjustments.GetNewItem();
            adjustment.DateOccurred = new DateTime(2026, 9, 2);
            // GetNewLine is called through dynamic, so it is bound at run time, and a missing
            // member would only fail then.
            var line = ((dynamic)adjustments).GetNewLine();
            line.ItemId = itemId;
            line.LocationId = _file.Service<ILocationService>().GetDefaultLocationId();
            // This takes out 3 of the 4 received units at 5 each, -15 in value, leaving 1 in
            // stock.
            line.UnitCount = -3m;
            line.UnitAmount = 5m;
            line.Amount.Value = -15m;
            line.AccountId = _file.DetailAccount(AccountType.CostOfSales);
            adjustment.Lines.Add(line);
            adjustments.InsertItem(adjustment);
            var receipts = _file.Service<IReceiveItemEventService>();

            // Deleting the receipt would remove its 4 units from the 1 left, giving -3, so the
            // delete is refused with the negative-inventory code.
            var refused = Assert.Throws<HuxleyValidationException>(() => receipts.DeleteItem(received.Id));

            Assert.Contains(refused.Results, r => r.Code == ValidationCodes.InventoryNegative);
            // The receipt can still be read after the refusal.
            Assert.NotNull(receipts.GetItemById(received.Id));
        }
    }
}
