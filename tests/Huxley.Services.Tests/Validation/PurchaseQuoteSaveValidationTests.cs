/*
 * Checks purchase quote save rules: the supplier's credit limit, duplicate numbers and supplier
 * invoices against existing purchases, a star in the number, and a customer card in place of a
 * supplier. Suppliers are built through the card service or the fixture, with both tax codes set
 * so the tax code rule stays quiet. Orders are saved first where the quote rule compares against
 * them. The duplicate test stores preferences in the company file that every test in the class
 * shares, so those settings remain for the tests that follow it.
 */
using System;
using System.Linq;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Accounting;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.ValidationFramework;
using Xunit;

namespace Huxley.Services.Tests.Validation
{
    /// <summary>Purchase quotes: the supplier's credit limit, and the duplicate purchase and supplier invoice numbers.</summary>
    public class PurchaseQuoteSaveValidationTests : IClassFixture<TestCompanyFile>
    {
        private readonly TestCompanyFile _file;

        public PurchaseQuoteSaveValidationTests(TestCompanyFile file)
        {
            _file = file;
        }

        [Fact]
        public void PurchaseQuote_AnAmountOverTheSuppliersCreditLimitIsRefused_OneWithinItIsSaved()
        {
            var cards = _file.Application.CreateService<ICardService>(_file.CompanyFile);
            var supplier = cards.GetNewSupplier();
            // The chained assignment sets both tax codes to 1, so the supplier's own save rules
            // pass.
            supplier.BuyingDetails.TaxCodeId = supplier.BuyingDetails.FreightTaxCodeId = 1;
            supplier.CompanyName = "Timber Yard";
            // With a limit of 100, a quote line of 150 is over it and one of 90 is within it.
            supplier.BuyingDetails.CreditLimit.Value = 100m;
            var supplierId = cards.InsertItem(supplier).Id;
            var quotes = _file.Application.CreateService<IPurchaseQuoteService>(_file.CompanyFile);
            var quote = quotes.GetNewItem();
            quote.CardId = supplierId;
            quote.EventId = "PQ0002";
            quote.DateOccurred = new DateTime(2026, 8, 4);
            var line = quotes.GetNewLine();
            line.Description = "Planks";
            // The first detail expense account returned by the account service gives the line a
            // valid account.
            line.AccountId = _file.Application.CreateService<IAccountService>(_file.CompanyFile).GetDetailAccounts().First(a => a.AccountType == AccountType.Expense).Id;
            line.Amount.Value = 150m;
            quote.Lines.Add(line);

            // The credit limit result has error severity, so the insert throws instead of saving
            // with a warning.
            var refused = Assert.Throws<HuxleyValidationException>(() => quotes.InsertItem(quote));
            var result = Assert.Single(refused.Results);
            Assert.Equal((Severity.Error, ValidationCodes.PurchaseQuote_CreditLimitExceeded), (result.Severity, result.Code));

            // The same quote object is retried after its only line drops to 90, under the limit of
            // 100.
            line.Amount.Value = 90m;
            Assert.True(quotes.InsertItem(quote).Id > 0);
        }

        [Fact]
        public void PurchaseQuote_ANumberOrSupplierInvoiceAnOrderHasIsRefusedWhenDuplicatesAreWarnedOf()
        {
            var preferencesService = _file.Application.CreateService<ICompanyPreferencesService>(_file.CompanyFile);
            var preferences = (CompanyPreferences)preferencesService.GetPreferences();
            // Both the duplicate switch and the warning type are set, then written back through
            // SetPreferences so the rules read them from the company file.
            preferences.WarnDuplicatePO = true;
            preferences.DuplicatePurchaseWarningType = PreferencesWarnForDuplicateOnPurchasesAction.WarnForDuplicates;
            preferencesService.SetPreferences(preferences);
            var cards = _file.Application.CreateService<ICardService>(_file.CompanyFile);
            var supplier = cards.GetNewSupplier();
            supplier.BuyingDetails.TaxCodeId = supplier.BuyingDetails.FreightTaxCodeId = 1;
            supplier.CompanyName = "Ink Works";
            var supplierId = cards.InsertItem(supplier).Id;
            var orders = _file.Application.CreateService<IPurchaseOrderService>(_file.CompanyFile);
            var order = orders.GetNewItem();
            order.CardId = supplierId;
            order.EventId = "PO0300";
            // The order holds the number and the supplier invoice that the quote then reuses, one
            // at a time.
            order.ReferenceForCard = "INV-77";
            order.DateOccurred = new DateTime(2026, 8, 1);
            orders.InsertItem(order);
            var quotes = _file.Application.CreateService<IPurchaseQuoteService>(_file.CompanyFile);
            var quote = quotes.GetNewItem();
            quote.CardId = supplierId;
            // The quote reuses the order's number, so the duplicate purchase number rule fires
            // alone.
            quote.EventId = "PO0300";
            quote.DateOccurred = new DateTime(2026, 8, 2);

            var number = Assert.Throws<HuxleyValidationException>(() => quotes.InsertItem(quote));
            Assert.Equal(ValidationCodes.PurchaseQuote_Purchase_DuplicatePurchaseNumber, Assert.Single(number.Results).Code);

            // Giving the quote its own number leaves only the reused supplier invoice as a
            // duplicate.
            quote.EventId = "PQ0300";
            quote.ReferenceForCard = "INV-77";
            var invoice = Assert.Throws<HuxleyValidationException>(() => quotes.InsertItem(quote));
            var result = Assert.Single(invoice.Results);
            Assert.Equal(ValidationCodes.PurchaseQuote_Purchase_DuplicateBillNumber, result.Code);
            // The cast to ValidationResult reaches Parameters. They hold the duplicated invoice
            // first, then the number of the order that already has it.
            Assert.Equal(new object[] { "INV-77", "PO0300" }, ((ValidationResult)result).Parameters);

            quote.ReferenceForCard = "INV-78";
            // An invoice no other purchase holds lets the same quote save.
            Assert.True(quotes.InsertItem(quote).Id > 0);
        }

        [Fact]
        public void PurchaseOrderAndQuote_ANumberHoldingAStarIsRefused()
        {
            var supplierId = _file.NewSupplier("Star Supplier", "SUP-STAR");
            var orders = _file.Application.CreateService<IPurchaseOrderService>(_file.CompanyFile);
            var order = orders.GetNewItem();
            order.CardId = supplierId;
            order.EventId = "PO*1";
            order.DateOccurred = new DateTime(2026, 8, 1);
            var quotes = _file.Application.CreateService<IPurchaseQuoteService>(_file.CompanyFile);
            var quote = quotes.GetNewItem();
            quote.CardId = supplierId;
            quote.EventId = "PQ*1";
            quote.DateOccurred = new DateTime(2026, 8, 1);

            // Each insert must throw with exactly one result.
            var orderResult = Assert.Single(Assert.Throws<HuxleyValidationException>(() => orders.InsertItem(order)).Results);
            var quoteResult = Assert.Single(Assert.Throws<HuxleyValidationException>(() => quotes.InsertItem(quote)).Results);

            // The regular expression rule on EventId refuses both numbers, and PropertyName ties
            // the result to that field.
            Assert.Equal((Severity.Error, ValidationCodes.RegularExpressionMatch, "EventId"), (orderResult.Severity, orderResult.Code, orderResult.PropertyName));
            Assert.Equal((Severity.Error, ValidationCodes.RegularExpressionMatch, "EventId"), (quoteResult.Severity, quoteResult.Code, quoteResult.PropertyName));
        }

        [Fact]
        public void PurchaseOrderAndQuote_ToACustomerCard_AreSavedWithTheCardTypeWarning()
        {
            var customerId = _file.NewCustomer("Buying Customer", 0m);
            var expense = _file.Application.CreateService<IAccountService>(_file.CompanyFile).GetDetailAccounts().First(a => a.AccountType == AccountType.Expense).Id;
            var orders = _file.Application.CreateService<IPurchaseOrderService>(_file.CompanyFile);
            var order = orders.GetNewItem();
            order.CardId = customerId;
            order.EventId = "PO0400";
            order.DateOccurred = new DateTime(2026, 8, 5);
            // The order line comes from GetNewFinancialLine and the quote line from GetNewLine.
            // Both point at the same expense account with the same amount.
            var orderLine = orders.GetNewFinancialLine();
            orderLine.AccountId = expense;
            orderLine.Amount.Value = 40m;
            order.Lines.Add(orderLine);
            var quotes = _file.Application.CreateService<IPurchaseQuoteService>(_file.CompanyFile);
            var quote = quotes.GetNewItem();
            quote.CardId = customerId;
            quote.EventId = "PQ0400";
            quote.DateOccurred = new DateTime(2026, 8, 5);
            var quoteLine = quotes.GetNewLine();
            quoteLine.AccountId = expense;
            quoteLine.Amount.Value = 40m;
            quote.Lines.Add(quoteLine);

            // Warnings do not stop the saves, and the out overloads return them.
            Assert.True(orders.InsertItem(order, out var orderResults).Id > 0);
            Assert.True(quotes.InsertItem(quote, out var quoteResults).Id > 0);

            Assert.Equal((Severity.Warning, ValidationCodes.ERR_CARDTYPE_CARDTYPEMISMATCH), Assert.Single(orderResults.Select(r => (r.Severity, r.Code))));
            // The same customer card gives the order a card-type mismatch warning but gives the
            // quote its own supplier-required code.
            Assert.Equal((Severity.Warning, ValidationCodes.PurchaseQuote_SupplierRequired), Assert.Single(quoteResults.Select(r => (r.Severity, r.Code))));
        }
    }
}
