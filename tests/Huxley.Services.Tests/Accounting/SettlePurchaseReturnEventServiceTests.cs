/*
 * Tests applying a supplier debit to a bill from the same supplier. A bill of 80 and a debit of
 * -30 are saved on account 11. A settlement built from the debit then carries one line that gives
 * 30 to the bill. After saving, each document shows 30 allocated with its own sign, and the
 * settlement is numbered from its own sequence.
 */
using System;
using System.Linq;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Accounting;
using Xunit;

namespace Huxley.Services.Tests.Accounting
{
    public class SettlePurchaseReturnEventServiceTests : IClassFixture<TestCompanyFile>
    {
        private readonly TestCompanyFile _file;

        public SettlePurchaseReturnEventServiceTests(TestCompanyFile file)
        {
            _file = file;
        }

        private ISettlePurchaseReturnEventService Service => _file.Application.CreateService<ISettlePurchaseReturnEventService>(_file.CompanyFile);

        private IPurchaseEventService Purchases => _file.Application.CreateService<IPurchaseEventService>(_file.CompanyFile);

        private IPurchaseEvent NewPurchase(string eventId, decimal amount, int supplierId)
        {
            var purchase = Purchases.GetNewItem();
            purchase.EventId = eventId;
            purchase.DateOccurred = new DateTime(2026, 3, 10);
            purchase.AccountId = 11;
            purchase.CardId = supplierId;
            var line = Purchases.GetNewLine();
            line.AccountId = 12;
            line.Amount.Value = amount;
            line.Description = "paper";
            purchase.Lines.Add(line);
            return Purchases.InsertItem(purchase);
        }

        [Fact]
        public void InsertItem_SettlesTheSuppliersDebitAgainstABill_BothAllocated_AndNumberedFromItsSequence()
        {
            var supplierId = _file.NewSupplier("Returns Supplier", "SUP-SPR");
            var bill = NewPurchase("SPB001", 80m, supplierId);
            var debit = NewPurchase("SPD001", -30m, supplierId);
            // The settlement is started from the debit that it uses up.
            var settlement = Service.GetNewItem(debit);
            settlement.DateOccurred = new DateTime(2026, 3, 12);
            settlement.AccountId = 11;
            settlement.Amount.Value = 30m;
            var line = Service.GetNewPurchaseEventLine();
            line.PurchaseEventId = bill.Id;
            line.AccountId = 11;
            // The header and the line are both 30, which is the whole debit and less than the
            // bill's 80.
            line.Amount.Value = 30m;
            settlement.Lines.Add(line);

            var saved = Service.InsertItem(settlement);

            // No event id is set, so the settlement takes the first number from its sequence,
            // 000001.
            Assert.Equal("000001", saved.EventId);
            // The read-back event is cast so its lines can be reached. OfType keeps only the lines
            // tied to a purchase, and Single requires exactly one of them.
            Assert.Equal(bill.Id, ((ISettlePurchaseReturnEvent)Service.GetItemById(saved.Id)).Lines.OfType<VALNEVIK.Huxley.API.Entities.Lines.ISettlePurchaseReturnToPurchaseEventLine>().Single().PurchaseEventId);
            // The bill has 30 of its 80 paid, leaving 50, while the debit shows -30, matching its
            // whole total.
            Assert.Equal(30m, Purchases.GetItemById(bill.Id).PaidToDate.Value);
            Assert.Equal(-30m, Purchases.GetItemById(debit.Id).PaidToDate.Value);
        }
    }
}
