/*
 * Exercises the purchase service for supplier bills, covering saving, reading back, reversing,
 * discounting, paying and deleting, and the effect of each on journals, stock, card balances and
 * registers. Most bills come from NewBill, which puts one expense line on a new supplier and
 * applies GST through SetTax; as the amounts show, a bill of 100 carries 10 tax and credits
 * payables with 110. All tests share one company file through the class fixture, and a static
 * counter keeps generated supplier names and identifiers distinct across tests. Payment is applied
 * either through the pay bill services or directly through AddAllocationAmount on a unit of work,
 * which the tests submit before they read the bill back.
 */
using System;
using System.Linq;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Accounting;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.DataAccessLayer;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.ValidationFramework;
using Xunit;

namespace Huxley.Services.Tests.Accounting
{
    public class PurchaseEventServiceTests : IClassFixture<TestCompanyFile>
    {
        private readonly TestCompanyFile _file;

        public PurchaseEventServiceTests(TestCompanyFile file)
        {
            _file = file;
        }

        private IPurchaseEventService Service => _file.Application.CreateService<IPurchaseEventService>(_file.CompanyFile);

        /// <summary>
        /// Looked up by its code on every access, so Gst.Id and the tax code passed to SetTax each
        /// come from a fresh read.
        /// </summary>
        private ITaxCode Gst => _file.Application.CreateService<ITaxCodeService>(_file.CompanyFile).GetTaxCodeByCode("GST");

        private int Payables => _file.Payables();

        /// <summary>
        /// Expense is the first postable detail account of the expense type; NewBill's line and
        /// several assertions refer to it.
        /// </summary>
        private int Expense => DetailAccount(AccountType.Expense);

        private int DetailAccount(AccountType type) =>
            _file.Application.CreateService<IAccountService>(_file.CompanyFile).GetDetailAccounts().First(a => a.AccountType == type && a.IsPostable).Id;

        /// <summary>
        /// Static so the count carries over between tests, since xUnit makes a new instance of the
        /// class for each test; every NewBill call, and the no-amount discount test, takes the next
        /// number for its supplier name and identifier.
        /// </summary>
        private static int _suppliers;

        /// <summary>A bill from a new supplier on the payables account with one service line on the default expense account, taxed with GST.</summary>
        private IPurchaseEvent NewBill(string eventId, decimal amount)
        {
            var bill = Service.GetNewItem();
            bill.EventId = eventId;
            bill.DateOccurred = new DateTime(2026, 9, 10);
            bill.AccountId = Payables;
            bill.CardId = Supplier("Office Supplier " + ++_suppliers, "SUP-B" + _suppliers);
            bill.Memo = "office supplies";
            var line = Service.GetNewLine();
            line.AccountId = Expense;
            line.Amount.Value = amount;
            line.Description = "paper";
            bill.Lines.Add(line);
            // SetTax returns the bill with tax applied to the line at index 0, and callers save
            // that returned bill.
            return Service.SetTax(bill, 0, Gst);
        }

        private int Supplier(string name, string identifier) => _file.NewSupplier(name, identifier);

        [Fact]
        public void InsertItem_SavesTheBillWithItsTax_AndAJournalCreditingPayablesWithTheTotal()
        {
            var saved = Service.InsertItem(NewBill("PB0001", 100m));

            var read = Service.GetItemById(saved.Id);
            Assert.Equal(100m, read.Amount.Value);
            Assert.Equal(10m, read.EffectiveTaxAmount.Value);
            Assert.Equal(Gst.Id, read.Lines.OfType<IPurchaseEventLine>().Single().TaxTransaction.TaxCodeId);
            var journal = _file.Application.CreateService<IJournalService>(_file.CompanyFile).GetTransactionsByEvent(saved.Id).Single();
            Assert.Equal(110m, journal.JournalLines.Single(l => l.AccountId == Payables && l.IsCredit).Amount.Value);
            Assert.Equal(100m, journal.JournalLines.Single(l => l.AccountId == Expense && !l.IsCredit).Amount.Value);
            // The tax goes to the one debit line that is not on the expense account, so a bill of
            // 100 gives debits of 100 and 10 against a payables credit of 110.
            Assert.Equal(10m, journal.JournalLines.Single(l => !l.IsCredit && l.AccountId != Expense).Amount.Value);
        }

        [Fact]
        public void GetReversal_TakesTheAmountsAndTaxBack_AndItsJournalDebitsPayables()
        {
            var saved = Service.InsertItem(NewBill("PB0002", 50m));

            // The reversal negates amounts and tax, so 50 and 5 become -50 and -5; an identifier
            // is set before saving so the reversal has its own number.
            var reversal = Service.GetReversal(Service.GetItemById(saved.Id));
            Assert.True(reversal.IsReversal);
            Assert.Equal(-50m, reversal.Amount.Value);
            Assert.Equal(-5m, reversal.EffectiveTaxAmount.Value);
            reversal.EventId = "PB0002R";
            var savedReversal = Service.InsertItem(reversal);

            var journal = _file.Application.CreateService<IJournalService>(_file.CompanyFile).GetTransactionsByEvent(savedReversal.Id).Single();
            // The reversal's journal turns the original around, debiting payables with the
            // tax-inclusive 55 and crediting the expense with 50.
            Assert.Equal(55m, journal.JournalLines.Single(l => l.AccountId == Payables && !l.IsCredit).Amount.Value);
            Assert.Equal(50m, journal.JournalLines.Single(l => l.AccountId == Expense && l.IsCredit).Amount.Value);
        }

        [Fact]
        public void GetPurchaseEvents_FindsTheOpenBillsOfThePeriod_AndAPaymentAllocatedStaysOnTheBill()
        {
            var bill = NewBill("PB0003", 200m);
            bill.DateOccurred = new DateTime(2026, 10, 2);
            // A supplier of its own puts this bill on a different card from the one NewBill made.
            bill.CardId = Supplier("October Supplier", "SUP-OCT");
            var saved = Service.InsertItem(bill);

            // The bill's date lies within the searched range, and because it is unpaid it is found
            // among the open bills and not among the closed ones.
            Assert.Contains(Service.GetPurchaseEvents(null, new DateTime(2026, 10, 1), new DateTime(2026, 10, 31), InvoiceStatus.OpenOnly), p => p.Id == saved.Id);
            Assert.DoesNotContain(Service.GetPurchaseEvents(null, new DateTime(2026, 10, 1), new DateTime(2026, 10, 31), InvoiceStatus.ClosedOnly), p => p.Id == saved.Id);

            // The allocation is recorded by casting the service to the interface that offers
            // AddAllocationAmount, and it is saved by SubmitChanges on the same unit of work.
            using (var uow = _file.CompanyFile.GetNewUnitOfWork())
            {
                ((ISAPIPurchaseEventService)Service).AddAllocationAmount(uow, saved.Id, 80m);
                uow.SubmitChanges();
            }

            var read = Service.GetItemById(saved.Id);
            Assert.Equal(80m, read.PaidToDate.Value);
            // Only 80 of the 110 total is paid, so the bill stays open.
            Assert.True(read.IsOpen);
        }

        [Fact]
        public void SetTax_RefusesALineTheBillDoesNotHave()
        {
            var bill = NewBill("PB0005", 10m);

            // The bill has one line, at index 0, so asking for index 1 is refused with the
            // InvalidArgument code.
            var refused = Assert.Throws<HuxleyApplicationException>(() => Service.SetTax(bill, 1, Gst));
            Assert.Equal(ExceptionCodes.InvalidArgument, refused.Code);
        }

        [Fact]
        public void GetNewDiscount_RefusesADiscountOfNothing()
        {
            // A discount amount of zero makes GetNewDiscount throw ArgumentException.
            Assert.Throws<ArgumentException>(() => Service.GetNewDiscount(NewBill("PB0006", 10m), 0m));
        }

        [Fact]
        public void InsertItem_OfANewSuppliersBill_AddsItsTotalToTheSuppliersBalanceAndItsRegisterOfTheMonth()
        {
            var cardId = Supplier("Paper Mill", "SUP001");
            var bill = NewBill("PB0008", 40m);
            bill.CardId = cardId;

            Service.InsertItem(bill);

            var balance = _file.Application.CreateService<ICardBalanceAndHistoryService>(_file.CompanyFile).GetItemByCardId(cardId);
            // The supplier's balance takes the tax-inclusive 44 from a bill of 40, and its last
            // transaction date is the bill's date.
            Assert.Equal(44m, balance.CurrentBalance);
            Assert.Equal(new DateTime(2026, 9, 10), balance.HistoryLastTransaction);
            using (var read = (HuxleyDataContext)_file.CompanyFile.GetNewUnitOfWork(true))
            {
                // The card register records the 40 before tax as the card's activity.
                Assert.Equal(40m, read.GetTable<CardRegister>().Single(r => r.CardId == cardId).Activity);
            }
        }

        [Fact]
        public void UpdateItem_ReplacesTheJournalWithOneOfTheNewAmount()
        {
            var saved = Service.InsertItem(NewBill("PB0009", 60m));

            var bill = Service.GetItemById(saved.Id);
            bill.Lines.OfType<IPurchaseEventLine>().Single().Amount.Value = 80m;
            // SetTax is applied again after the line changes, so the tax follows the new amount:
            // 80 gives 8 tax and a payables credit of 88, and the bill still has a single journal.
            Service.UpdateItem(Service.SetTax(bill, 0, Gst));

            Assert.Equal(80m, Service.GetItemById(saved.Id).Amount.Value);
            var journal = _file.Application.CreateService<IJournalService>(_file.CompanyFile).GetTransactionsByEvent(saved.Id).Single();
            Assert.Equal(88m, journal.JournalLines.Single(l => l.AccountId == Payables && l.IsCredit).Amount.Value);
        }

        [Fact]
        public void DeleteItem_RemovesAnUnpaidBill_AndIsRefusedForABillWithAPaymentApplied()
        {
            // Changeable transactions stay on for the rest of the class; with them on, the unpaid
            // bill is deleted and reading it back returns null.
            _file.SetChangeableTransactions(true);
            var unpaid = Service.InsertItem(NewBill("PB0011", 20m));
            Service.DeleteItem(unpaid.Id);
            Assert.Null(Service.GetItemById(unpaid.Id));

            var paid = Service.InsertItem(NewBill("PB0010", 30m));
            using (var uow = _file.CompanyFile.GetNewUnitOfWork())
            {
                ((ISAPIPurchaseEventService)Service).AddAllocationAmount(uow, paid.Id, 10m);
                uow.SubmitChanges();
            }

            // With 10 allocated to the bill, the delete throws a validation exception carrying the
            // DeleteLinkedVoucher code, and the bill can still be read back.
            var refused = Assert.Throws<HuxleyValidationException>(() => Service.DeleteItem(paid.Id));
            Assert.Contains(refused.Results, r => r.Code == ValidationCodes.DeleteLinkedVoucher);
            Assert.NotNull(Service.GetItemById(paid.Id));
        }

        /// <summary>A bill of 4 units of the item at 5 on an asset account.</summary>
        private IPurchaseEvent ItemBill(string eventId, int cardId, int itemId)
        {
            var bill = Service.GetNewItem();
            bill.EventId = eventId;
            bill.DateOccurred = new DateTime(2026, 9, 12);
            bill.AccountId = Payables;
            bill.CardId = cardId;
            var line = Service.GetNewItemLine();
            line.ItemId = itemId;
            line.LocationId = _file.Application.CreateService<ILocationService>(_file.CompanyFile).GetDefaultLocationId();
            line.UnitCount = 4m;
            line.UnitAmount.Value = 5m;
            // The amount is set to match 4 units at 5; no tax is applied to this bill, so its
            // payables total is 20.
            line.Amount.Value = 20m;
            line.AccountId = DetailAccount(AccountType.Asset);
            bill.Lines.Add(line);
            return bill;
        }

        [Fact]
        public void InsertItem_OfAnItemLine_PutsTheUnitsInStock()
        {
            var items = _file.Application.CreateService<IItemService>(_file.CompanyFile);
            var item = items.GetNewItem();
            item.ItemNumber = "BUY-1";
            item.ItemName = "Copier toner";
            // MakeInventoried and MakePurchased each return the item, so the calls are chained and
            // the result is kept, leaving the item both stocked and bought.
            item = items.MakePurchased(items.MakeInventoried(item, true), true);
            item.AssetAccountId = DetailAccount(AccountType.Asset);
            item.PurchasedItem.BuyTaxCodeId = Gst.Id;
            var itemId = items.InsertItem(item).Id;

            var saved = Service.InsertItem(ItemBill("PB0012", Supplier("Parts Supplier", "SUP-PARTS"), itemId));

            // The four units bought on the bill become four on hand.
            Assert.Equal(4, _file.Application.CreateService<IInventoryPoolService>(_file.CompanyFile).GetQuantityOnHandByItem(itemId));
            var journal = _file.Application.CreateService<IJournalService>(_file.CompanyFile).GetTransactionsByEvent(saved.Id).Single();
            // Since ItemBill applies no tax, payables is credited only with the line's 20.
            Assert.Equal(20m, journal.JournalLines.Single(l => l.AccountId == Payables && l.IsCredit).Amount.Value);
        }

        [Fact]
        public void SetDateClosedForNewPayment_ClosesABillPaidInFull_OnThePaymentsDate()
        {
            var saved = Service.InsertItem(NewBill("PB0013", 100m));
            // Only the payment's date is set; it supplies the date on which the bill closes.
            var payment = new CashPaymentEvent { DateOccurred = new DateTime(2026, 9, 20) };

            using (var uow = _file.CompanyFile.GetNewUnitOfWork())
            {
                var purchases = (ISAPIPurchaseEventService)Service;
                // The allocation of the bill's full 110 is submitted before the close is decided,
                // so the bill already counts as paid in full when SetDateClosedForNewPayment runs.
                purchases.AddAllocationAmount(uow, saved.Id, 110m);
                uow.SubmitChanges();
                purchases.SetDateClosedForNewPayment(uow, saved.Id, payment);
                uow.SubmitChanges();
            }

            var read = Service.GetItemById(saved.Id);
            Assert.False(read.IsOpen);
            Assert.Equal(new DateTime(2026, 9, 20), read.DateClosed);
        }

        [Fact]
        public void PayBill_PaysTheBill_WithAJournalDebitingPayables()
        {
            var bill = NewBill("PB0015", 100m);
            bill.CardId = Supplier("Ink Works", "SUP002");
            var saved = Service.InsertItem(bill);
            var payBills = _file.Application.CreateService<IPayBillEventService>(_file.CompanyFile);
            var payment = payBills.GetNewItem();
            payment.EventId = "PAY0015";
            payment.DateOccurred = new DateTime(2026, 9, 21);
            payment.CardId = saved.CardId;
            // The payment comes from the first postable bank account, and its single line names
            // the bill by record id and takes the full 110 off payables.
            payment.AccountId = DetailAccount(AccountType.Bank);
            payment.Amount.Value = 110m;
            var line = payBills.GetNewEventLine();
            line.PurchaseEventId = saved.Id;
            line.AccountId = Payables;
            line.Amount.Value = 110m;
            payment.Lines.Add(line);

            var paid = payBills.InsertItem(payment);

            // Paying through the pay bill service also updates the bill, so its paid-to-date
            // becomes 110.
            Assert.Equal(110m, Service.GetItemById(saved.Id).PaidToDate.Value);
            var journal = _file.Application.CreateService<IJournalService>(_file.CompanyFile).GetTransactionsByEvent(paid.Id).Single();
            Assert.Equal(110m, journal.JournalLines.Single(l => l.AccountId == Payables && !l.IsCredit).Amount.Value);
        }

        [Fact]
        public void ReallocatePayBill_AppliesThePaymentAndItsDiscountToTheBill_NumberedAsATransfer()
        {
            var bill = NewBill("PB0016", 100m);
            bill.CardId = Supplier("Quill Co", "SUP003");
            var saved = Service.InsertItem(bill);
            var reallocations = _file.Application.CreateService<ISAPIReallocatePayBillEventService>(_file.CompanyFile);
            var payment = reallocations.GetNewItem();
            payment.DateOccurred = new DateTime(2026, 9, 22);
            payment.CardId = saved.CardId;
            payment.AccountId = DetailAccount(AccountType.Bank);
            payment.Amount.Value = 100m;
            var line = reallocations.GetNewEventLine();
            line.PurchaseEventId = saved.Id;
            line.AccountId = Payables;
            line.Amount.Value = 100m;
            payment.Lines.Add(line);

            // The 100 paid and the 10 passed here together bring the bill's paid-to-date to 110;
            // no identifier was set, and the saved payment gets 000001 and is flagged as a
            // transfer.
            var moved = reallocations.InsertItem(payment, 10m, null);

            Assert.Equal("000001", moved.EventId);
            Assert.True(((VALNEVIK.Huxley.Services.API.Events.ISAPIPayBillEvent)reallocations.GetItemById(moved.Id)).IsTransfer);
            Assert.Equal(110m, Service.GetItemById(saved.Id).PaidToDate.Value);
        }

        [Fact]
        public void InsertItem_OfAForeignBill_PostsItsLocalAmount_WithTheForeignAmountBeside()
        {
            var currencyId = _file.Application.CreateService<ICurrencyService>(_file.CompanyFile).InsertItem(new Currency
            {
                Code = "EUR", Name = "Euro", CurrencySymbol = "€", DecimalSymbol = ".", DigitGroupingSymbol = ",",
                NumberOfDigitsAfterDecimal = 2, NumberOfDigitsInGroup = 3, ManualExchangeRate = 0.8m, RetrievedExchangeRate = 0.8m
            }).Id;
            // 100 euros at 0.8 euros a dollar: 125 dollars.
            var bill = (PurchaseEvent)Service.GetNewItem();
            bill.EventId = "PB0901";
            bill.DateOccurred = new DateTime(2026, 9, 10);
            bill.AccountId = Payables;
            bill.CardId = Supplier("Euro Supplier", "SUP-EUR");
            bill.ForeignCurrencyId = currencyId;
            bill.ForeignCurrencyCode = "EUR";
            bill.CurrencyExchangeRate = 0.8m;
            // The bill and the line are cast to their concrete types to reach the foreign currency
            // fields.
            var line = (PurchaseEventFinancialLine)Service.GetNewLine();
            line.AccountId = Expense;
            // Both amounts are set on the line, and the payables journal line carries the same
            // pair, 125 local beside 100 foreign.
            line.Amount.Value = 125m;
            line.AmountForeign = 100m;
            line.Description = "parts";
            bill.Lines.Add(line);

            var saved = Service.InsertItem(bill);

            var read = Service.GetItemById(saved.Id);
            Assert.Equal((currencyId, 0.8m), (read.ForeignCurrencyId, read.CurrencyExchangeRate));
            var journal = _file.Application.CreateService<IJournalService>(_file.CompanyFile).GetTransactionsByEvent(saved.Id).Single();
            var payable = journal.JournalLines.Single(l => l.AccountId == Payables && l.IsCredit);
            Assert.Equal((125m, 100m), (payable.Amount.Value, payable.AmountForeign));
        }

        [Fact]
        public void InsertItem_OfAHistoricalBill_PostsItsTotalAndTaxToItsOwnAccountOnly()
        {
            var bill = Service.GetNewItem();
            bill.EventId = "PB0014";
            bill.DateOccurred = new DateTime(2025, 6, 14);
            bill.AccountId = Payables;
            bill.CardId = Supplier("Old Supplier", "SUP-OLD");
            bill.IsHistorical = true;
            // A historical line is given only an amount, with no account, and receives GST through
            // SetTax like the other bills.
            var line = Service.GetNewHistoricalLine();
            line.Amount.Value = 100m;
            bill.Lines.Add(line);
            bill = Service.SetTax(bill, 0, Gst);

            var saved = Service.InsertItem(bill);

            Assert.Equal(10m, Service.GetItemById(saved.Id).EffectiveTaxAmount.Value);
            var journal = _file.Application.CreateService<IJournalService>(_file.CompanyFile).GetTransactionsByEvent(saved.Id).Single();
            // Every journal line of a historical bill sits on payables, with 110 debited and 110
            // credited, so its journal only ever touches that one account.
            Assert.All(journal.JournalLines, l => Assert.Equal(Payables, l.AccountId));
            Assert.Equal(110m, journal.JournalLines.Where(l => !l.IsCredit).Sum(l => l.Amount.Value));
            Assert.Equal(110m, journal.JournalLines.Where(l => l.IsCredit).Sum(l => l.Amount.Value));
        }

        [Fact]
        public void GetNewDiscount_ScalesTheBillsLinesAndTax_OntoTheDiscountAccount()
        {
            // Discounts post to the default purchase discount account, which is pointed at the
            // expense account here so the assertion can find it.
            _file.CompanyFile.DefaultAccountSettingsService.UpdateOrInsertDefaultAccount(VALNEVIK.Huxley.API.Core.DefaultAccountSettingType.PurchaseDiscountAccount, Expense);
            var saved = Service.InsertItem(NewBill("PB0015", 100m));

            // A discount of 11 is a tenth of the tax-inclusive 110, so the line scales from 100 to
            // -10 and the tax from 10 to -1.
            var discount = Service.GetNewDiscount(Service.GetItemById(saved.Id), 11m);

            Assert.Equal(VoucherOrigin.Discount, discount.Origin);
            Assert.Equal(-10m, discount.Amount.Value);
            Assert.Equal(-1m, discount.EffectiveTaxAmount.Value);
            Assert.Equal(Expense, discount.Lines.OfType<IPurchaseEventFinancialLine>().Single().AccountId);
        }

        [Fact]
        public void GetNewDiscount_OfABillWithNoAmountLines_CreditsTheWholeDiscount()
        {
            _file.CompanyFile.DefaultAccountSettingsService.UpdateOrInsertDefaultAccount(VALNEVIK.Huxley.API.Core.DefaultAccountSettingType.PurchaseDiscountAccount, Expense);
            var bill = Service.GetNewItem();
            bill.EventId = "PB0016";
            bill.DateOccurred = new DateTime(2026, 9, 10);
            bill.AccountId = Payables;
            bill.CardId = Supplier("Office Supplier " + ++_suppliers, "SUP-B" + _suppliers);
            // A header line carries only a description, so the saved bill has no amount and no
            // tax.
            var header = Service.GetNewHeaderLine();
            header.Description = "no charge";
            bill.Lines.Add(header);
            var saved = Service.InsertItem(bill);

            // With no amount lines to scale, the whole 5 goes to a single line on the discount
            // account.
            var discount = Service.GetNewDiscount(Service.GetItemById(saved.Id), 5m);

            Assert.Equal(-5m, discount.Amount.Value);
            Assert.Equal(Expense, discount.Lines.OfType<IPurchaseEventFinancialLine>().Single().AccountId);
        }

        [Fact]
        public void GetReversal_OfAnItemBill_TakesItsUnitsBack_FromStockAndTheItemsPurchases()
        {
            // The fixture's NewStockItem supplies the stocked item that the four units are bought
            // into.
            var itemId = _file.NewStockItem("BUY-R");
            var saved = Service.InsertItem(ItemBill("PB0020", Supplier("Parts Supplier R", "SUP-PARTS-R"), itemId));

            var reversal = Service.GetReversal(Service.GetItemById(saved.Id));
            reversal.EventId = "PB0020R";
            reversal = Service.InsertItem(reversal);

            // The reversal's item line takes the units back as -4, so both stock on hand and the
            // purchase units in the item register net to zero.
            Assert.Equal(-4m, Service.GetItemById(reversal.Id).Lines.OfType<IPurchaseEventItemLine>().Single().UnitCount);
            Assert.Equal(0, _file.Application.CreateService<IInventoryPoolService>(_file.CompanyFile).GetQuantityOnHandByItem(itemId));
            Assert.Equal(0m, _file.Application.CreateService<IItemRegisterService>(_file.CompanyFile).GetItemRegisterByItemId(itemId).Sum(r => r.PurchaseUnits ?? 0m));
        }
    }
}
