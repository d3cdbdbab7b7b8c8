/*
 * Tests of the purchase order service run against one company file that xUnit shares across the
 * class through IClassFixture. Records saved by one test stay in the file for the others, so each
 * test uses its own numbers and codes. Each test builds records through the services, then checks
 * the stored result by reading it back through a service or by querying HuxleyDataContext tables
 * directly. The cases cover a plain insert, a back order tied to a partial bill, deleting a
 * received or paid order, and bills made from an order that carry over its deposit or its GST.
 */
using System;
using System.Linq;
using VALNEVIK.Huxley.API.Entities;
using Huxley.Services.Tests.Accounting;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.Services.Accounting;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.DataAccessLayer;
using VALNEVIK.Huxley.ValidationFramework;
using Xunit;

namespace Huxley.Services.Tests.OrderQuote
{
    public class PurchaseOrderServiceTests : IClassFixture<TestCompanyFile>
    {
        /// <summary>
        /// The shared company file handed in by xUnit; every test uses its Application to create
        /// services bound to its CompanyFile.
        /// </summary>
        private readonly TestCompanyFile _file;

        public PurchaseOrderServiceTests(TestCompanyFile file)
        {
            _file = file;
        }

        [Fact]
        public void InsertItem_SavesTheOrderWithItsItemLineAndMovesThePurchaseNumbers()
        {
            var service = _file.Application.CreateService<IPurchaseOrderService>(_file.CompanyFile);
            var order = service.GetNewItem();
            order.DateOccurred = new DateTime(2026, 3, 2);
            order.EventId = "PO0001";
            var line = service.GetNewItemLine();
            line.Description = "Paper";
            line.UnitCount = 4;
            line.UnitAmount.Value = 20m;
            line.Amount.Value = 80m;
            // The line needs a posting account; First takes the first expense account among the
            // detail accounts and throws if the file has none.
            line.AccountId = _file.Application.CreateService<IAccountService>(_file.CompanyFile).GetDetailAccounts().First(a => a.AccountType == AccountType.Expense).Id;
            order.Lines.Add(line);

            var saved = service.InsertItem(order);

            var read = service.GetItemById(saved.Id);
            Assert.Equal("PO0001", read.EventId);
            // Single fails unless exactly one line was stored, and IsAssignableFrom fails unless
            // that line came back as an item line, then returns it typed for the checks below.
            var readLine = Assert.IsAssignableFrom<IPurchaseOrderItemLine>(read.Lines.Single());
            Assert.Equal("Paper", readLine.Description);
            Assert.Equal(4m, readLine.UnitCount);
            // The order total of 80 is the line's Amount as set, which agrees with 4 units at 20.
            Assert.Equal(80m, read.Amount.Value);
            // No service call here reads the number sequence, so the test casts the unit of work
            // to HuxleyDataContext and queries the table itself.
            using (var uow = (HuxleyDataContext)_file.CompanyFile.GetNewUnitOfWork(true))
            {
                // Single requires exactly one purchase order number sequence row, and its last
                // number is expected to be 1 after this insert.
                Assert.Equal(1, uow.GetTable<IdentifierSequence>().Where(q => q.SequenceType == IdentifierSequenceEventType.PurchaseOrderNumber).Select(q => q.SequenceNumber.LastNumber).Single());
            }
        }

        [Fact]
        public void BackOrder_OfAPartlyBilledOrder_IsFoundByItsBill_AndLosesTheReferenceWhenTheBillIsDeleted()
        {
            // The setting lives in the shared file and xUnit does not fix the order of tests, so
            // each test that depends on it sets it first; here it allows the bill to be deleted
            // later.
            _file.SetChangeableTransactions(true);
            var itemId = _file.NewStockItem("BACK-1");
            var order = _file.NewOrder("PO0201", itemId, 4m, 6m);
            var purchases = _file.Service<IPurchaseEventService>();
            // GetPurchaseEvent builds an unsaved bill from the order; the test fills in the fields
            // it needs and sets the bill's single item line to 2 units for 12.
            var bill = purchases.GetPurchaseEvent(order);
            bill.EventId = "PB0201";
            bill.AccountId = _file.Accrual();
            bill.DateOccurred = new DateTime(2026, 9, 5);
            bill.CardId = _file.NewSupplier("Back Order Supplier", "SUP-BO");
            var billed = bill.Lines.OfType<IPurchaseEventItemLine>().Single();
            billed.UnitCount = 2m;
            billed.Amount.Value = 12m;
            bill = purchases.InsertItem(bill);
            var orders = _file.Service<IPurchaseOrderService>();
            // The back order is a copy from GetDuplicatePOWithoutRI, tied to the bill through
            // BackOrderedEventId and holding 2 units for 12.
            var backOrder = orders.GetDuplicatePOWithoutRI(order);
            backOrder.EventId = "PO0202";
            backOrder.BackOrderedEventId = bill.Id;
            var rest = backOrder.Lines.OfType<IPurchaseOrderItemLine>().Single();
            rest.UnitCount = 2m;
            rest.Amount.Value = 12m;
            backOrder = orders.InsertItem(backOrder);

            // Both lookups key on the bill's id: the back order must be found from its bill, and
            // IsPurchaseOrderItemLayout must be true for that bill.
            Assert.Equal(backOrder.Id, orders.GetPurchaseOrdersByBackOrderPurchaseEventId(bill.Id).Id);
            Assert.True(orders.IsPurchaseOrderItemLayout(bill.Id));

            // Deleting the bill must clear the back order's reference to it but leave the back
            // order and its 2 units in place.
            purchases.DeleteItem(bill.Id);
            Assert.Null(orders.GetPurchaseOrdersByBackOrderPurchaseEventId(bill.Id));
            Assert.Equal(2m, ((IPurchaseOrderItemLine)orders.GetItemById(backOrder.Id).Lines.Single()).UnitCount);
        }

        [Fact]
        public void DeleteItem_OfAReceivedOrder_DeletesItsReceipt_WhenTransactionsAreChangeable()
        {
            // Changeable transactions let the delete remove the receipt outright; the next test
            // runs the same case with the setting off.
            _file.SetChangeableTransactions(true);
            var itemId = _file.NewStockItem("DEL-1");
            var order = _file.NewOrder("PO0203", itemId, 5m, 2m);
            // Receive saves a receipt against the order, which is what makes the order's delete
            // reach inventory.
            var received = _file.Receive(order);
            var orders = _file.Service<IPurchaseOrderService>();

            orders.DeleteItem(order.Id);

            Assert.Null(orders.GetItemById(order.Id));
            Assert.Null(_file.Service<IReceiveItemEventService>().GetItemById(received.Id));
            // With the receipt gone, the item's quantity on hand is back at 0.
            Assert.Equal(0, _file.Service<IInventoryPoolService>().GetQuantityOnHandByItem(itemId));
        }

        [Fact]
        public void DeleteItem_OfAReceivedOrder_ReversesItInstead_WhenTransactionsAreNotChangeable()
        {
            // With changeable transactions off, the delete is expected to reverse the receipt and
            // keep the order.
            _file.SetChangeableTransactions(false);
            var itemId = _file.NewStockItem("DEL-2");
            var order = _file.NewOrder("PO0204", itemId, 5m, 2m);
            var received = _file.Receive(order);
            var orders = _file.Service<IPurchaseOrderService>();

            orders.DeleteItem(order.Id);

            // The order survives with Completed status instead of being deleted.
            Assert.Equal(PurchaseOrderStatus.Completed, orders.GetItemById(order.Id).Status);
            using (var uow = (HuxleyDataContext)_file.CompanyFile.GetNewUnitOfWork(true))
            {
                // Single requires exactly one receipt whose ReversedReceiveItemEventId points at
                // the original; that reversal must not name the order as its source, and the
                // original receipt must no longer be financially editable.
                var reversal = uow.GetTable<ReceiveItemEvent>().Single(r => r.ReversedReceiveItemEventId == received.Id);
                Assert.NotEqual(order.Id, reversal.SourcePurchaseOrderId);
                Assert.False(uow.GetTable<ReceiveItemEvent>().Single(r => r.RecordID == received.Id).IsFinanciallyEditable);
            }
            // The reversal cancels the receipt, so quantity on hand is 0.
            Assert.Equal(0, _file.Service<IInventoryPoolService>().GetQuantityOnHandByItem(itemId));
        }

        [Fact]
        public void DeleteItem_OfAnOrderWithAPaymentApplied_IsRefused()
        {
            _file.SetChangeableTransactions(true);
            var order = _file.NewOrder("PO0205", _file.NewStockItem("DEL-3"), 1m, 30m);
            // PaidToDateValue is written straight to the stored order and submitted, which marks
            // the order as paid on without saving any payment event.
            using (var uow = (HuxleyDataContext)_file.CompanyFile.GetNewUnitOfWork())
            {
                uow.GetTable<PurchaseOrder>().Single(o => o.RecordID == order.Id).PaidToDateValue = 10m;
                uow.SubmitChanges();
            }
            var orders = _file.Service<IPurchaseOrderService>();

            // The delete must throw with PurchaseOrderHasAssociatedPayments among its result
            // codes, and the order must still exist afterwards.
            var refused = Assert.Throws<HuxleyValidationException>(() => orders.DeleteItem(order.Id));

            Assert.Contains(refused.Results, r => r.Code == ValidationCodes.PurchaseOrderHasAssociatedPayments);
            Assert.NotNull(orders.GetItemById(order.Id));
        }

        [Fact]
        public void InsertItem_OfABillMadeFromAnOrder_MovesTheOrdersDepositOntoTheBill_ThroughTheFilesDepositsPaidAccount()
        {
            var orders = _file.Application.CreateService<IPurchaseOrderService>(_file.CompanyFile);
            var order = orders.GetNewItem();
            order.DateOccurred = new DateTime(2026, 9, 2);
            order.EventId = "PO0801";
            order.CardId = _file.NewSupplier("Deposit Supplier", "SUP-DEP");
            // A single financial line of 100 on an expense account; the deposit is paid against
            // this order next.
            var orderLine = orders.GetNewFinancialLine();
            orderLine.AccountId = _file.DetailAccount(AccountType.Expense);
            orderLine.Amount.Value = 100m;
            order.Lines.Add(orderLine);
            order = orders.InsertItem(order);
            var payBills = _file.Application.CreateService<IPayBillEventService>(_file.CompanyFile);
            var deposit = payBills.GetNewItem();
            deposit.EventId = "PAY0801";
            deposit.DateOccurred = new DateTime(2026, 9, 3);
            deposit.CardId = order.CardId;
            deposit.AccountId = _file.DetailAccount(AccountType.Bank);
            deposit.Amount.Value = 40m;
            // GetNewOrderLine makes a payment line that applies the 40 to this order through
            // PurchaseOrderId, posted to the payables account.
            var depositLine = payBills.GetNewOrderLine();
            depositLine.PurchaseOrderId = order.Id;
            depositLine.AccountId = _file.Payables();
            depositLine.Amount.Value = 40m;
            deposit.Lines.Add(depositLine);
            payBills.InsertItem(deposit);

            var purchases = _file.Application.CreateService<IPurchaseEventService>(_file.CompanyFile);
            // The order is read back before GetPurchaseEvent so that the bill is built from the
            // stored order after the deposit was applied.
            var bill = purchases.GetPurchaseEvent(orders.GetItemById(order.Id));
            bill.EventId = "PB0801";
            bill.DateOccurred = new DateTime(2026, 9, 12);
            bill.AccountId = _file.Payables();
            var saved = purchases.InsertItem(bill);

            // The bill must start with 40 paid to date, the whole deposit carried over from the
            // order.
            Assert.Equal(40m, purchases.GetItemById(saved.Id).PaidToDate.Value);
            int moving;
            using (var uow = (HuxleyDataContext)_file.CompanyFile.GetNewUnitOfWork(true))
            {
                // The PayBillToPurchaseEventLine row for the bill names the pay bill event that
                // moves the deposit; Single requires exactly one such row.
                moving = uow.GetTable<PayBillToPurchaseEventLine>().Single(l => l.PurchaseEventId == saved.Id).PayBillEventID.Value;
            }
            // That event must post one journal whose single credit line goes to the account named
            // Deposits Paid.
            var journal = _file.Application.CreateService<IJournalService>(_file.CompanyFile).GetTransactionsByEvent(moving).Single();
            Assert.Equal("Deposits Paid", _file.Application.CreateService<IAccountService>(_file.CompanyFile).GetItemById(journal.JournalLines.Single(l => l.IsCredit).AccountId.Value).AccountName);
        }

        [Fact]
        public void InsertItem_OfABillMadeFromAnOrderWithGst_KeepsTheOrdersTax_AndPostsItToGstPaid()
        {
            var orders = _file.Service<IPurchaseOrderService>();
            var gst = _file.Service<ITaxCodeService>().GetTaxCodeByCode("GST");
            var order = orders.GetNewItem();
            order.DateOccurred = new DateTime(2026, 9, 2);
            order.EventId = "PO0802";
            order.CardId = _file.NewSupplier("Gst Order Supplier", "SUP-GSTO");
            var orderLine = orders.GetNewFinancialLine();
            orderLine.AccountId = _file.DetailAccount(AccountType.Expense);
            orderLine.Amount.Value = 160m;
            order.Lines.Add(orderLine);
            // SetTax applies the GST code to the line at index 0 before the insert; 16 on 160 is a
            // 10 percent tax added on top of the line amount.
            order = orders.InsertItem(orders.SetTax(order, 0, gst));
            Assert.Equal(16m, orders.GetItemById(order.Id).Lines.OfType<IPurchaseOrderFinancialLine>().Single().TaxTransaction.EffectiveTaxAmount.Value);

            var purchases = _file.Service<IPurchaseEventService>();
            var bill = purchases.GetPurchaseEvent(orders.GetItemById(order.Id));
            bill.EventId = "PB0802";
            bill.DateOccurred = new DateTime(2026, 9, 12);
            bill.AccountId = _file.Payables();
            var saved = purchases.InsertItem(bill);

            Assert.Equal(16m, purchases.GetItemById(saved.Id).EffectiveTaxAmount.Value);
            var journal = _file.Service<IJournalService>().GetTransactionsByEvent(saved.Id).Single();
            // Payables is credited 176, the 160 line plus 16 tax, and the GST code's PaidAccountId
            // takes the 16.
            Assert.Equal(176m, journal.JournalLines.Single(l => l.AccountId == _file.Payables() && l.IsCredit).Amount.Value);
            Assert.Equal(16m, journal.JournalLines.Single(l => l.AccountId == gst.PaidAccountId).Amount.Value);
        }
    }
}
