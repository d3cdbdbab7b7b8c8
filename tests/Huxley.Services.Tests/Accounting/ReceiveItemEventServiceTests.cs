using System;
using System.Linq;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.Services.Accounting;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.DataAccessLayer;
using Xunit;

namespace Huxley.Services.Tests.Accounting
{
    public class ReceiveItemEventServiceTests : IClassFixture<TestCompanyFile>
    {
        private readonly TestCompanyFile _file;

        public ReceiveItemEventServiceTests(TestCompanyFile file)
        {
            _file = file;
            using (var uow = (HuxleyDataContext)_file.CompanyFile.GetNewUnitOfWork())
            {
                foreach (var type in new[] { DefaultAccountSettingType.ItemsReceivedNotInvoicedAccount, DefaultAccountSettingType.AccrualsSwitchAccount })
                {
                    if (!uow.GetTable<DefaultAccountSetting>().Any(d => d.SettingType == type))
                    {
                        uow.GetTable<DefaultAccountSetting>().InsertOnSubmit(new DefaultAccountSetting { SettingType = type, AccountId = Accrual });
                    }
                }
                uow.SubmitChanges();
            }
        }

        private T Service<T>() => _file.Application.CreateService<T>(_file.CompanyFile);

        private int DetailAccount(AccountType type) => Service<IAccountService>().GetDetailAccounts().First(a => a.AccountType == type).Id;

        private int Accrual => DetailAccount(AccountType.Liability);

        private int NewStockItem(string number)
        {
            var items = Service<IItemService>();
            var item = items.GetNewItem();
            item.ItemNumber = number;
            item.ItemName = "Stocked " + number;
            item = items.MakePurchased(items.MakeInventoried(item, true), true);
            item.AssetAccountId = DetailAccount(AccountType.Asset);
            item.PurchasedItem.BuyTaxCodeId = Service<ITaxCodeService>().GetTaxCodeByCode("GST").Id;
            return items.InsertItem(item).Id;
        }

        private IPurchaseOrder NewOrder(string number, int itemId, decimal units, decimal unitCost)
        {
            var orders = Service<IPurchaseOrderService>();
            var order = orders.GetNewItem();
            order.DateOccurred = new DateTime(2026, 9, 1);
            order.EventId = number;
            var line = orders.GetNewItemLine();
            line.ItemId = itemId;
            line.LocationId = 0;
            line.UnitCount = units;
            line.UnitAmount.Value = unitCost;
            line.Amount.Value = units * unitCost;
            line.AccountId = DetailAccount(AccountType.Asset);
            order.Lines.Add(line);
            return orders.InsertItem(order);
        }

        [Fact]
        public void ReceiveItems_FromAnOrder_PutsTheUnitsInStockAtTheirCost_AndPostsTheAccrual()
        {
            var itemId = NewStockItem("RCV-1");
            var order = NewOrder("PO0101", itemId, 4m, 5m);
            var service = Service<IReceiveItemEventService>();

            var receipt = service.GetNewReceiveItemFromPurchaseOrder(order);
            var saved = service.InsertItem(receipt);

            var read = service.GetItemByOrderId(order.Id);
            Assert.Equal(saved.Id, read.Id);
            Assert.Equal(4m, read.Lines.Single().UnitCount);
            Assert.Equal(4, Service<IInventoryPoolService>().GetQuantityOnHandByItem(itemId));
            Assert.Equal(5m, Service<IInventoryPoolService>().GetAverageOrLastKnownCostForItem(itemId));
            Assert.Equal(5m, Service<IItemService>().GetItemById(itemId).PurchasedItem.StandardCost);
            var journal = Service<IJournalService>().GetTransactionsByEvent(saved.Id).Single();
            Assert.Equal(SourceJournalType.ReceiveItems, journal.SourceJournalType);
            Assert.Equal(20m, journal.JournalLines.Single(l => l.AccountId == Accrual && l.IsCredit).Amount.Value);
            Assert.Equal(20m, journal.JournalLines.Single(l => l.AccountId == DetailAccount(AccountType.Asset) && !l.IsCredit).Amount.Value);
        }

        [Fact]
        public void ConvertToBill_OfAReceivedOrder_ReversesTheReceipt_SoTheUnitsAreCountedOnce()
        {
            var itemId = NewStockItem("RCV-2");
            var order = NewOrder("PO0102", itemId, 3m, 8m);
            var receipts = Service<IReceiveItemEventService>();
            var received = receipts.InsertItem(receipts.GetNewReceiveItemFromPurchaseOrder(order));
            var purchases = Service<IPurchaseEventService>();

            var bill = purchases.GetPurchaseEvent(order);
            bill.EventId = "PB0102";
            bill.DateOccurred = new DateTime(2026, 9, 5);
            bill.AccountId = Accrual;
            var saved = purchases.InsertItem(bill);

            Assert.Equal(order.Id, purchases.GetItemById(saved.Id).SourcePurchaseOrderId);
            Assert.Equal(3, Service<IInventoryPoolService>().GetQuantityOnHandByItem(itemId));
            Assert.False(((VALNEVIK.Huxley.Services.API.Events.ISAPIBusinessEvent)receipts.GetItemById(received.Id)).IsFinanciallyEditable);
            using (var uow = (HuxleyDataContext)_file.CompanyFile.GetNewUnitOfWork(true))
            {
                var reversal = uow.GetTable<ReceiveItemEvent>().Single(r => r.ReversedReceiveItemEventId == received.Id);
                Assert.Equal(-3m, reversal.ReceiveItemEventLines.Single().UnitCount);
            }
        }
    }
}
