/*
 * Drives the sale-event service end to end against one shared test company file: sales are built
 * with the service's own factories, saved, read back and checked through journals, card balances,
 * stock counts and payment links. NewSale, Customer, NewStockedItem and DetailAccount build the
 * fixtures each test needs, and Allocate applies a payment inside its own unit of work. The
 * assertions follow the amounts through: the figures checked (tax of 10 on 100, journal totals,
 * quantities left in stock) are worked from the inputs each test sets. Every test writes into the
 * same company file, so event numbers, customers and default-account links stay in place for the
 * tests that run after them.
 */
using System;
using System.Linq;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.Services.Accounting;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.DataAccessLayer;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.EntityServices;
using Xunit;

namespace Huxley.Services.Tests.Accounting
{
    /// <summary>
    /// xUnit builds TestCompanyFile once and passes it to each test instance, so all tests in this
    /// class read and write the same company data.
    /// </summary>
    public class SaleEventServiceTests : IClassFixture<TestCompanyFile>
    {
        private readonly TestCompanyFile _file;

        public SaleEventServiceTests(TestCompanyFile file)
        {
            _file = file;
        }

        /// <summary>
        /// A fresh service object is made on every access; nothing here holds onto a service
        /// between calls.
        /// </summary>
        private ISaleEventService Service => _file.Application.CreateService<ISaleEventService>(_file.CompanyFile);

        /// <summary>
        /// Looked up by code each time, so the tests depend on the company file holding a tax code
        /// with the code "GST".
        /// </summary>
        private ITaxCode Gst => _file.Application.CreateService<ITaxCodeService>(_file.CompanyFile).GetTaxCodeByCode("GST");

        /// <summary>
        /// Static so that the count carries over between the separate instances xUnit makes for
        /// each test, which keeps every customer's name and identifier distinct within the shared
        /// file.
        /// </summary>
        private static int _customers;

        /// <summary>A new customer, as every sale is to a card.</summary>
        private int Customer()
        {
            // Creates the customer and returns only its new id.
            var cards = _file.Application.CreateService<ICardService>(_file.CompanyFile);
            var customer = cards.GetNewCustomer();
            // The chained assignment gives both the selling tax code and the freight tax code the
            // id 1.
            customer.SellingDetails.TaxCodeId = customer.SellingDetails.FreightTaxCodeId = 1;
            // The pre-increment means the first customer is "Customer 1" with identifier "CUS-1".
            customer.CompanyName = "Customer " + ++_customers;
            customer.Identifier = "CUS-" + _customers;
            return cards.InsertItem(customer).Id;
        }

        /// <summary>A sale to a new customer on the receivables account (11) with a header and one service line on account 12, taxed with GST.</summary>
        private ISaleEvent NewSale(string eventId, decimal amount)
        {
            var sale = Service.GetNewItem();
            sale.EventId = eventId;
            sale.DateOccurred = new DateTime(2026, 3, 12);
            sale.AccountId = 11;
            // A customer is created only when the new sale came back with no card already set.
            sale.CardId ??= Customer();
            sale.Memo = "consulting";
            // The header line goes in first, so the header is at index 0 and the service line at
            // index 1.
            var header = Service.GetNewHeaderLine();
            header.Description = "March";
            sale.Lines.Add(header);
            var line = Service.GetNewLine();
            line.AccountId = 12;
            line.Amount.Value = amount;
            line.Description = "advice";
            sale.Lines.Add(line);
            // Index 1 is the service line, which is the line that takes the tax; SetTax returns
            // the sale, and that return value is handed back to the caller.
            return Service.SetTax(sale, 1, Gst);
        }

        [Fact]
        public void InsertItem_SavesTheSaleWithItsTax_AndAJournalDebitingReceivablesWithTheTotal()
        {
            // With GST at the rate these tests assume, 200 gives 20 of tax.
            var saved = Service.InsertItem(NewSale("IV0001", 200m));

            var read = Service.GetItemById(saved.Id);
            Assert.Equal(200m, read.Amount.Value);
            Assert.Equal(20m, read.EffectiveTaxAmount.Value);
            Assert.Equal("March", read.Lines.OfType<ISaleEventHeaderLine>().Single().Description);
            Assert.Equal(Gst.Id, read.Lines.OfType<ISaleEventLine>().Single().TaxTransaction.TaxCodeId);
            var journal = _file.Application.CreateService<IJournalService>(_file.CompanyFile).GetTransactionsByEvent(saved.Id).Single();
            // Receivables are debited with the total including tax: 200 + 20 = 220.
            Assert.Equal(220m, journal.JournalLines.Single(l => l.AccountId == 11 && !l.IsCredit).Amount.Value);
            // The income line is credited with the amount before tax only.
            Assert.Equal(200m, journal.JournalLines.Single(l => l.AccountId == 12 && l.IsCredit).Amount.Value);
        }

        [Fact]
        public void InsertItem_ForACustomer_AddsTheTotalWithTaxToTheCustomersBalance()
        {
            // Builds the customer by hand rather than with Customer(), so the balance checked
            // belongs to a card that has had nothing else posted to it.
            var cards = _file.Application.CreateService<ICardService>(_file.CompanyFile);
            var customer = cards.GetNewCustomer();
            customer.CompanyName = "Corner Bakery";
            customer.Identifier = "CUS-SALE";
            customer.SellingDetails.TaxCodeId = customer.SellingDetails.FreightTaxCodeId = 1;
            var cardId = cards.InsertItem(customer).Id;
            var sale = NewSale("IV0008", 40m);
            // Replaces the card that NewSale already attached, so the sale is posted to this
            // customer.
            sale.CardId = cardId;

            Service.InsertItem(sale);

            // The service is cast to its ISAPI interface, and GetCardBalanceByCardId is called
            // through that cast.
            var balances = (ISAPICardBalanceAndHistoryService)_file.Application.CreateService<ICardBalanceAndHistoryService>(_file.CompanyFile);
            // The balance holds the amount with tax: 40 + 4 = 44.
            Assert.Equal(44m, balances.GetCardBalanceByCardId(cardId).CurrentBalance);
        }

        [Fact]
        public void GetReversal_TakesTheAmountsAndTaxBack_AndItsJournalCreditsReceivables()
        {
            var saved = Service.InsertItem(NewSale("IV0002", 50m));

            // The reversal is built from a fresh read of the saved sale.
            var reversal = Service.GetReversal(Service.GetItemById(saved.Id));
            Assert.True(reversal.IsReversal);
            // Amount and tax come back negative: -(50 + 5) = -55.
            Assert.Equal(-55m, reversal.Amount.Value + reversal.EffectiveTaxAmount.Value);
            var savedReversal = Service.InsertItem(reversal);

            var journal = _file.Application.CreateService<IJournalService>(_file.CompanyFile).GetTransactionsByEvent(savedReversal.Id).Single();
            // Credits count as positive and debits as negative here, so a net credit of 55 to
            // receivables gives 55.
            Assert.Equal(55m, journal.JournalLines.Where(l => l.AccountId == 11).Sum(l => l.IsCredit ? l.Amount.Value : -l.Amount.Value));
        }

        [Fact]
        public void DeleteItem_RemovesASaleWithNothingPaidOnIt_WithItsJournal()
        {
            var saved = Service.InsertItem(NewSale("IV0005", 30m));
            // The file is set to allow changeable transactions before the delete is tried.
            _file.SetChangeableTransactions(true);

            Service.DeleteItem(saved.Id);

            // Once deleted, GetItemById returns null rather than throwing.
            Assert.Null(Service.GetItemById(saved.Id));
            Assert.Empty(_file.Application.CreateService<IJournalService>(_file.CompanyFile).GetTransactionsByEvent(saved.Id));
        }

        [Fact]
        public void AddAllocationAmount_PaysTheInstalmentsInTurn_AndTheSaleClosesWhenPaidInFull()
        {
            var sale = NewSale("IV0006", 100m);
            // Two instalments, 60 + 50 = 110, match the sale's total of 100 plus 10 of tax.
            foreach (var (number, amount) in new[] { (1, 60m), (2, 50m) })
            {
                var schedule = Service.GetNewPaymentSchedule();
                schedule.InstallmentNumber = number;
                schedule.ReceivableAmount = amount;
                // Instalment n falls due on the first of the month n months after March.
                schedule.DueDate = new DateTime(2026, 3 + number, 1);
                sale.PaymentSchedules.Add(schedule);
            }
            var saved = Service.InsertItem(sale);
            // The same day as the sale date set in NewSale, so the date range in the queries below
            // covers only sales dated that day.
            var day = new DateTime(2026, 3, 12);

            // Of the 70 paid, 60 clears instalment 1 and the other 10 goes to instalment 2,
            // leaving 40 owing.
            Allocate(saved.Id, 70m);
            var read = Service.GetItemById(saved.Id);
            Assert.Equal(new[] { InvoicePaymentScheduleStatus.FullyPaid, InvoicePaymentScheduleStatus.PartialPaid },
                read.PaymentSchedules.OrderBy(p => p.InstallmentNumber).Select(p => p.ScheduleStatus));
            Assert.Contains(Service.GetSaleEvents(null, day, day, InvoiceStatus.Open), s => s.Id == saved.Id);

            // The further 40 brings the total paid to 110, the full amount, so the sale moves from
            // Open to Closed.
            Allocate(saved.Id, 40m);
            Assert.Contains(Service.GetSaleEvents(null, day, day, InvoiceStatus.Closed), s => s.Id == saved.Id);
            Assert.DoesNotContain(Service.GetSaleEvents(null, day, day, InvoiceStatus.Open), s => s.Id == saved.Id);
        }

        /// <summary>
        /// Opens its own unit of work for each payment; nothing is kept until SubmitChanges runs,
        /// and the using block disposes the unit of work afterwards.
        /// </summary>
        private void Allocate(int saleId, decimal amount)
        {
            var service = (ISAPISaleEventService)Service;
            using (var uow = ((ISAPICompanyFile)_file.CompanyFile).GetNewUnitOfWork())
            {
                service.AddAllocationAmount(uow, saleId, amount);
                uow.SubmitChanges();
            }
        }

        [Fact]
        public void InsertItem_OfAnItemLine_RefusesMoreUnitsThanInStock_AndTakesTheUnitsFromStockAtTheirCost()
        {
            // The stock starts at 10 units, each costing 2.00.
            var itemId = NewStockedItem("SI-1", 10, 2.00m);
            var sale = Service.GetNewItem();
            sale.EventId = "IV0007";
            sale.DateOccurred = new DateTime(2026, 3, 12);
            sale.AccountId = 11;
            sale.CardId ??= Customer();
            var line = Service.GetNewItemLine();
            line.ItemId = itemId;
            line.LocationId = _file.Application.CreateService<ILocationService>(_file.CompanyFile).GetDefaultLocationId();
            // Asking for 11 of the 10 units in stock, at 5.00 each, for a line total of 55.00.
            line.UnitCount = 11;
            line.UnitAmount.Value = 5.00m;
            line.AccountId = 12;
            line.Amount.Value = 55.00m;
            sale.Lines.Add(line);

            // The refusal must land on the UnitCount property, and on it alone.
            var refused = Assert.Throws<HuxleyValidationException>(() => Service.InsertItem(sale)).ValidationResults.Single(r => r.PropertyName == "UnitCount");
            Assert.Equal((VALNEVIK.Huxley.API.Core.Validation.Severity.Error, VALNEVIK.Huxley.ValidationFramework.ValidationCodes.NegativeStockItems), (refused.Severity, refused.Code));

            // The same sale object is saved again once the count is brought within stock: 4 × 5.00
            // = 20.00.
            line.UnitCount = 4;
            line.Amount.Value = 20.00m;
            var saved = Service.InsertItem(sale);

            // 10 − 4 = 6 units are left on hand.
            Assert.Equal(6, _file.Application.CreateService<IInventoryPoolService>(_file.CompanyFile).GetQuantityOnHandByItem(itemId));
            var moved = _file.Application.CreateService<IInventoryTransactionService>(_file.CompanyFile).GetTransactionsByEventId(saved.Id);
            Assert.Equal(-4, moved.Sum(t => t.Quantity));
            // The stock leaves at its cost of 2.00 a unit and not at the sale price: 4 × 2.00 =
            // 8.00.
            Assert.Equal(-8.00m, moved.Sum(t => t.TotalAmount));
        }

        /// <summary>
        /// Returns the first postable account of the given type; First throws when the file holds
        /// no such account.
        /// </summary>
        private int DetailAccount(AccountType type)
        {
            return _file.Application.CreateService<IAccountService>(_file.CompanyFile).GetAllItems().First(a => a.AccountType == type && a.IsPostable).Id;
        }

        /// <summary>An item that is stocked and sold, with units adjusted into stock (the default location) at a unit cost.</summary>
        private int NewStockedItem(string number, double quantity, decimal unitCost)
        {
            var items = _file.Application.CreateService<IItemService>(_file.CompanyFile);
            var item = items.GetNewItem();
            item.ItemNumber = number;
            item.ItemName = "Stocked " + number;
            // MakeInventoried and MakeSold each return the item, so the result is assigned back
            // before the next call.
            item = items.MakeInventoried(item, true);
            item = items.MakeSold(item, true);
            item.AssetAccountId = DetailAccount(AccountType.Asset);
            item.CostOfSalesAccountId = DetailAccount(AccountType.Expense);
            item.IncomeAccountId = DetailAccount(AccountType.Income);
            // The sell tax code is found by the code "N-T", so the company file must hold it.
            item.SoldItem.SellTaxCodeId = _file.Application.CreateService<ITaxCodeService>(_file.CompanyFile).GetTaxCodeByCode("N-T").Id;
            var itemId = items.InsertItem(item).Id;
            // Adjusting stock in goes through the ISAPI interface and its own unit of work, and
            // the item is saved first so that its id exists.
            var transactions = (ISAPIInventoryTransactionService)_file.Application.CreateService<IInventoryTransactionService>(_file.CompanyFile);
            using (var uow = ((ISAPICompanyFile)_file.CompanyFile).GetNewUnitOfWork())
            {
                // The total is quantity times unit cost, for example 10 × 2.00 = 20.00; quantity
                // is a double, so it is cast to decimal first.
                transactions.CreateAdjustItemTransaction(uow, new global::System.Collections.Generic.List<ISAPIInventoryTransaction>(), new DateTime(2026, 3, 1), null,
                    quantity, unitCost, (decimal)quantity * unitCost, DetailAccount(AccountType.Asset), DetailAccount(AccountType.CostOfSales), itemId, _file.Application.CreateService<ILocationService>(_file.CompanyFile).GetDefaultLocationId()).ToList();
                uow.SubmitChanges();
            }
            return itemId;
        }

        [Fact]
        public void InsertItem_WithoutANumber_TakesTheNumberShownAsNext_AndMovesItOn()
        {
            // Read before the insert, because saving the sale moves the number on.
            var next = Service.GetNextEventId();
            // A null event id leaves the numbering to InsertItem.
            var sale = NewSale(null, 15m);

            var saved = Service.InsertItem(sale);

            Assert.Equal(next, saved.EventId);
            // The number is parsed as an integer, so it must be made of digits, and the next one
            // is one higher.
            Assert.Equal(int.Parse(next) + 1, int.Parse(Service.GetNextEventId()));
        }

        [Fact]
        public void InsertItem_OfASaleMadeFromAnOrder_MovesTheOrdersDepositOntoTheSale()
        {
            // A customer is added through the fixture with the amount set to 0.
            var customerId = _file.NewCustomer("Deposit Customer", 0m);
            var orders = _file.Application.CreateService<ISaleOrderService>(_file.CompanyFile);
            var order = orders.GetNewItem();
            order.DateOccurred = new DateTime(2026, 3, 2);
            order.EventId = "SO0801";
            order.CardId = customerId;
            var orderLine = orders.GetNewItemLine();
            orderLine.Description = "Widgets";
            orderLine.AccountId = 12;
            orderLine.UnitCount = 1;
            orderLine.UnitAmount.Value = 100m;
            orderLine.Amount.Value = 100m;
            order.Lines.Add(orderLine);
            order = orders.InsertItem(order);
            var payments = _file.Application.CreateService<IReceivePaymentEventService>(_file.CompanyFile);
            var deposit = payments.GetNewItem();
            deposit.EventId = "RP0801";
            deposit.CardId = customerId;
            deposit.DateOccurred = new DateTime(2026, 3, 5);
            deposit.AccountId = 11;
            deposit.Amount.Value = 40m;
            // The deposit line is tied to the order by SaleOrderId, which makes the 40 a deposit
            // on the order rather than a payment on a sale.
            var depositLine = payments.GetNewSaleOrderLine();
            depositLine.SaleOrderId = order.Id;
            depositLine.AccountId = 12;
            depositLine.Amount.Value = 40m;
            deposit.Lines.Add(depositLine);
            payments.InsertItem(deposit);
            // Account 10 is linked as CashOnHand before the sale is made from the order, and the
            // journal of the moved deposit is expected to debit that account.
            _file.Link(DefaultAccountSettingType.CashOnHand, 10);

            // GetSaleEvent builds an unsaved sale from the stored order.
            var sale = Service.GetSaleEvent(orders.GetItemById(order.Id));
            sale.EventId = "IV0801";
            sale.DateOccurred = new DateTime(2026, 3, 12);
            sale.AccountId = 11;
            // A new customer is made only if building from the order left the card empty.
            sale.CardId ??= Customer();
            var saved = Service.InsertItem(sale);

            var read = Service.GetItemById(saved.Id);
            Assert.Equal(order.Id, read.SourceSaleOrderId);
            // The 40 paid on the order is shown as already paid on the sale.
            Assert.Equal(40m, read.PaidToDate.Value);
            // Exactly one payment must be linked to the new sale: the deposit moved over from the
            // order.
            var moved = payments.GetPaymentsBySaleEventId(saved.Id).Single();
            var journal = _file.Application.CreateService<IJournalService>(_file.CompanyFile).GetTransactionsByEvent(moved.Id).Single();
            // The journal for the move balances: its debits equal its credits.
            Assert.Equal(0m, journal.Balance.Value);
            Assert.Equal(40m, journal.JournalLines.Single(l => l.AccountId == 10 && !l.IsCredit).Amount.Value);
        }

        [Fact]
        public void InsertItem_OfAForeignSaleFromAnOrder_PostsTheDepositsExchangeGain()
        {
            var currencyId = _file.Application.CreateService<ICurrencyService>(_file.CompanyFile)
                .InsertItem(new Currency { Code = "EUR", Name = "Euro", CurrencySymbol = "€", DecimalSymbol = ".", DigitGroupingSymbol = ",", NumberOfDigitsAfterDecimal = 2, NumberOfDigitsInGroup = 3, ManualExchangeRate = 0.8m, RetrievedExchangeRate = 0.8m }).Id;
            var customerId = Customer();
            var orders = _file.Application.CreateService<ISaleOrderService>(_file.CompanyFile);
            // The currency fields are set on the concrete SaleOrder class.
            var order = (SaleOrder)orders.GetNewItem();
            order.DateOccurred = new DateTime(2026, 8, 2);
            order.EventId = "SO0901";
            order.CardId = customerId;
            order.ForeignCurrencyId = currencyId;
            order.CurrencyExchangeRate = 0.8m;
            var orderLine = orders.GetNewItemLine();
            orderLine.Description = "Widgets";
            orderLine.AccountId = 12;
            orderLine.UnitCount = 1;
            orderLine.UnitAmount.Value = 125m;
            // The local amount of 125 is the 100 euros converted at 0.8: 100 / 0.8 = 125.
            orderLine.Amount.Value = 125m;
            ((SaleOrderFinancialLine)orderLine).AmountForeign = 100m;
            order.Lines.Add(orderLine);
            var orderId = orders.InsertItem(order).Id;
            // A deposit of 40 euros at 0.8 euros a dollar: 50 dollars.
            var payments = _file.Application.CreateService<IReceivePaymentEventService>(_file.CompanyFile);
            // The deposit is set up on the concrete ReceivePaymentEvent class, so that both its
            // local and its foreign amounts can be set.
            var deposit = (ReceivePaymentEvent)payments.GetNewItem();
            deposit.EventId = "RP0901";
            deposit.CardId = customerId;
            deposit.DateOccurred = new DateTime(2026, 8, 5);
            deposit.AccountId = 11;
            deposit.ForeignCurrencyId = currencyId;
            deposit.ForeignCurrencyCode = "EUR";
            deposit.CurrencyExchangeRate = 0.8m;
            deposit.Amount.Value = 50m;
            deposit.AmountForeign = 40m;
            var depositLine = payments.GetNewSaleOrderLine();
            depositLine.SaleOrderId = orderId;
            depositLine.AccountId = 12;
            depositLine.Amount.Value = 50m;
            ((ReceivePaymentEventLineBase)depositLine).AmountForeign = 40m;
            deposit.Lines.Add(depositLine);
            payments.InsertItem(deposit);

            // Invoiced when the euro is at par: the 40 euros paid are now worth 40 dollars.
            var sale = (SaleEvent)Service.GetSaleEvent(orders.GetItemById(orderId));
            sale.EventId = "IV0901";
            sale.DateOccurred = new DateTime(2026, 8, 12);
            sale.AccountId = 11;
            sale.ForeignCurrencyCode = "EUR";
            // At a rate of 1 each local amount equals the foreign one, which the loop below copies
            // across.
            sale.CurrencyExchangeRate = 1m;
            foreach (var line in sale.Lines.OfType<ISaleEventLine>())
            {
                // A null foreign amount becomes 0.
                line.Amount.Value = line.AmountForeign.GetValueOrDefault();
            }
            var saved = Service.InsertItem(sale);

            var read = Service.GetItemById(saved.Id);
            Assert.Equal(currencyId, read.ForeignCurrencyId);
            // The deposit carries over in euros: 40.
            Assert.Equal(40m, read.PaidToDateForeign);
            int movingPaymentId;
            // The link row between payment and sale is read straight from the data context,
            // because the gain is checked on that table.
            using (var uow = (HuxleyDataContext)((ISAPICompanyFile)_file.CompanyFile).GetNewUnitOfWork(true))
            {
                var moved = uow.GetTable<ReceivePaymentToSaleEventLine>().Single(l => l.SaleEventId == saved.Id);
                // The deposit was booked at 50 dollars and is now worth 40, so the row records 50
                // − 40 = 10.
                Assert.Equal(10m, moved.GainLossAmount);
                movingPaymentId = moved.ReceivePaymentEventID.Value;
            }
            var journal = _file.Application.CreateService<IJournalService>(_file.CompanyFile).GetTransactionsByEvent(movingPaymentId).Single();
            // The gain is expected on whichever account is set as the default Revenue account.
            var revenue = _file.CompanyFile.DefaultAccountSettingsService.GetDefaultAccount(DefaultAccountSettingType.Revenue).AccountId;
            Assert.Contains(journal.JournalLines, l => l.AccountId == revenue && l.IsCredit && l.Amount.Value == 10m);
        }

        [Fact]
        public void InsertItem_OfAMiscellaneousSale_NumbersItFromTheMiscellaneousSequence()
        {
            // Read before the insert, and no EventId is set on the sale, so the number must come
            // from the miscellaneous sequence.
            var next = Service.GetNextMiscEventId();
            var sale = Service.GetNewItem();
            sale.DateOccurred = new DateTime(2026, 3, 12);
            sale.AccountId = 11;
            sale.CardId ??= Customer();
            var line = Service.GetNewMiscellaneousLine();
            line.AccountId = 12;
            line.Amount.Value = 9m;
            sale.Lines.Add(line);

            var saved = Service.InsertItem(sale);

            Assert.Equal(next, saved.EventId);
            // A read-back checks that the line was saved as a miscellaneous line and kept its
            // amount.
            Assert.Equal(9m, Service.GetItemById(saved.Id).Lines.OfType<ISaleEventMiscellaneousLine>().Single().Amount.Value);
        }

        [Fact]
        public void Finalise_MakesTheDraftASale_WithItsLinesMappedByTheLayout()
        {
            var drafts = _file.Application.CreateService<IDraftSaleEventService>(_file.CompanyFile);
            var draft = (DraftSaleEvent)drafts.GetNewItem();
            draft.DateOccurred = new DateTime(2026, 3, 12);
            draft.AccountId = 11;
            draft.CardId = Customer();
            // The spaces around the description are there so the test can check they are trimmed
            // when the draft is finalised.
            draft.Description = " draft invoice ";
            draft.Layout = (int)SaleLayoutType.Item;
            // 2 units × 15 = 30; Type and the layout decide what kind of sale line the draft line
            // becomes.
            draft.Lines.Add(new DraftSaleEventLine { Type = 0, AccountId = 12, Description = "advice", UnitCount = 2, UnitAmount = 15m, AmountValue = 30m });
            var draftId = drafts.SaveAsDraft(draft).Id;

            // Finalise returns the id of the new sale, not the id of the draft.
            var saleId = drafts.Finalise(draftId);

            var sale = Service.GetItemById(saleId);
            Assert.Equal("draft invoice", sale.Description);
            var line = sale.Lines.OfType<ISaleEventLine>().Single();
            Assert.Equal(30m, line.Amount.Value);
            Assert.Equal(2m, line.UnitCount);
            Assert.Equal(DraftState.Finalised, ((DraftSaleEvent)drafts.GetItemById(draftId)).DraftState);
            // A draft that is already Finalised cannot be finalised again; the second call throws.
            Assert.Throws<HuxleyApplicationException>(() => drafts.Finalise(draftId));
        }

        [Fact]
        public void InsertItem_OfATimeBillingLine_RecordsTheActivitysTransaction()
        {
            var activities = _file.Application.CreateService<VALNEVIK.Huxley.API.Services.TimeBilling.IActivityService>(_file.CompanyFile);
            var activity = activities.GetNewItem();
            activity.Identifier = "SALEACT";
            activity.Name = "Consulting";
            // Hourly, at a rate of 50 taken from the activity, so 3 hours come to 150.
            activity.ActivityUnitType = VALNEVIK.Huxley.API.Entities.TimeBilling.ActivityUnit.Hourly;
            activity.ActivityRateType = VALNEVIK.Huxley.API.Entities.TimeBilling.ActivityRateSource.Activity;
            activity.Rate = 50m;
            var activityId = activities.InsertItem(activity).Id;
            var sale = Service.GetNewItem();
            sale.EventId = "IV0901";
            sale.DateOccurred = new DateTime(2026, 3, 12);
            sale.AccountId = 11;
            sale.CardId ??= Customer();
            var line = Service.GetNewTimeBillingLine();
            line.ActivityId = activityId;
            line.AccountId = 12;
            line.UnitCount = 3;
            line.UnitAmount.Value = 50m;
            line.Amount.Value = 150m;
            sale.Lines.Add(line);

            var saved = Service.InsertItem(sale);

            var read = Service.GetItemById(saved.Id);
            // Saving a time billing line records an activity transaction and stores its id on the
            // sale.
            Assert.NotNull(read.ActivityTransactionId);
            Assert.Equal(3m, read.Lines.OfType<ISaleEventTimeBillingLine>().Single().UnitCount);
        }

        [Fact]
        public void InsertItem_RefusesATimeBillingLineWithoutAnActivity()
        {
            var sale = Service.GetNewItem();
            sale.EventId = "IV0902";
            sale.DateOccurred = new DateTime(2026, 3, 12);
            sale.AccountId = 11;
            sale.CardId ??= Customer();
            var line = Service.GetNewTimeBillingLine();
            line.AccountId = 12;
            line.UnitCount = 1;
            // No ActivityId is set on this line, which is the case being refused.
            line.Amount.Value = 10m;
            sale.Lines.Add(line);

            var error = Assert.Throws<HuxleyValidationException>(() => Service.InsertItem(sale));

            Assert.Contains(error.ValidationResults, r => r.Code == VALNEVIK.Huxley.ValidationFramework.ValidationCodes.MissingActivityOnTimeBillingLines);
        }

        [Fact]
        public void SetTax_RefusesTheHeaderLine_WhichCarriesNoTax()
        {
            // NewSale puts the header line at index 0.
            var sale = NewSale("IV0003", 10m);

            // Index 0 is the header line, which carries no tax, so SetTax throws with
            // ParameterValueInvalid.
            var error = Assert.Throws<HuxleyApplicationException>(() => Service.SetTax(sale, 0, Gst));
            Assert.Equal(ExceptionCodes.ParameterValueInvalid, error.Code);
        }

        [Fact]
        public void GetNewDiscount_OfASaleWithNoAmountLines_CreditsTheWholeDiscount()
        {
            // The discount account is linked to 12 in the shared file, and the link stays in place
            // for the tests that run later.
            _file.CompanyFile.DefaultAccountSettingsService.UpdateOrInsertDefaultAccount(VALNEVIK.Huxley.API.Core.DefaultAccountSettingType.SaleDiscountGiven, 12);
            var sale = Service.GetNewItem();
            sale.EventId = "IV0903";
            sale.DateOccurred = new DateTime(2026, 3, 12);
            sale.AccountId = 11;
            sale.CardId ??= Customer();
            // The sale has only a header line, so it has no amount for the discount to be set
            // against.
            var header = Service.GetNewHeaderLine();
            header.Description = "no charge";
            sale.Lines.Add(header);
            var saved = Service.InsertItem(sale);

            var discount = Service.GetNewDiscount(Service.GetItemById(saved.Id), 5m);

            // A discount of 5 comes back as a negative amount of 5.
            Assert.Equal(-5m, discount.Amount.Value);
            // The whole discount goes to the one financial line, on the discount account linked
            // above.
            Assert.Equal(12, discount.Lines.OfType<ISaleEventFinancialLine>().Single().AccountId);
        }

        [Fact]
        public void GetReversal_OfAnItemSaleWithAJob_IsSaved_TakingTheUnitsBack_AndItsLinesCarryTheJob()
        {
            // 5 units are put into stock at 2.00 each.
            var itemId = NewStockedItem("SI-R", 5, 2.00m);
            var jobs = _file.Application.CreateService<IJobService>(_file.CompanyFile);
            var job = jobs.GetNewItem();
            job.Identifier = "J-REV";
            job.Name = "Reversed sale";
            var jobId = jobs.InsertItem(job).Id;
            var sale = Service.GetNewItem();
            sale.EventId = "IV0910";
            sale.DateOccurred = new DateTime(2026, 3, 12);
            sale.AccountId = 11;
            sale.CardId = Customer();
            var line = Service.GetNewItemLine();
            line.ItemId = itemId;
            line.LocationId = _file.Application.CreateService<ILocationService>(_file.CompanyFile).GetDefaultLocationId();
            // 3 units × 5.00 = 15.00, and the line is tagged with the job.
            line.UnitCount = 3;
            line.UnitAmount.Value = 5.00m;
            line.AccountId = 12;
            line.Amount.Value = 15.00m;
            line.JobId = jobId;
            sale.Lines.Add(line);
            var saved = Service.InsertItem(sale);

            // The reversal is built from the saved sale and saved straight away.
            var reversal = Service.InsertItem(Service.GetReversal(Service.GetItemById(saved.Id)));

            // The reversal's item line carries the units back as a negative count.
            Assert.Equal(-3m, Service.GetItemById(reversal.Id).Lines.OfType<ISaleEventItemLine>().Single().UnitCount);
            // Once the reversal is saved, stock is back to the 5 units it started with: 5 − 3 + 3.
            Assert.Equal(5, _file.Application.CreateService<IInventoryPoolService>(_file.CompanyFile).GetQuantityOnHandByItem(itemId));
            // Units with no sold figure count as 0, and the sold units net to nothing across the
            // sale and its reversal.
            Assert.Equal(0m, _file.Application.CreateService<IItemRegisterService>(_file.CompanyFile).GetItemRegisterByItemId(itemId).Sum(r => r.SoldUnits ?? 0m));
            var journal = _file.Application.CreateService<IJournalService>(_file.CompanyFile).GetTransactionsByEvent(reversal.Id).Single();
            // The reversal's income line keeps the job from the original line.
            Assert.Equal(jobId, journal.JournalLines.Single(l => l.AccountId == 12).JobId);
        }

        [Fact]
        public void SetTax_WithATaxInclusiveAmount_OnAnAdjustmentLine_TakesTheTaxOutOfIt()
        {
            var sale = Service.GetNewItem();
            sale.DateOccurred = new DateTime(2026, 3, 12);
            sale.AccountId = 11;
            // A bare adjustment line on account 12 is enough for SetTax; no card or event id is
            // set.
            sale.Lines.Add(new SaleEventAdjustmentLine { AccountId = 12 });

            // The 110 passed in includes the tax, so SetTax splits it into 100 of basis and 10 of
            // tax, at the same rate by which 200 earned 20 above.
            var tax = Service.SetTax(sale, 0, Gst, 110m).Lines.OfType<ISaleEventAdjustmentLine>().Single().TaxTransaction;

            // The basis is rounded to two places before comparing, since the computed value may
            // carry more decimals than 100.
            Assert.Equal((10m, 100m), (tax.EffectiveTaxAmount.Value, decimal.Round(tax.Component.Single().TaxBasisAmount.Value, 2)));
        }
    }
}
