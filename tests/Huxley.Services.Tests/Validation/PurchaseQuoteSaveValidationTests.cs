using System;
using System.Linq;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Accounting;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.ValidationFramework;
using Xunit;

namespace Huxley.Services.Tests.Validation
{
    /// <summary>Purchase quotes: a quote beyond the supplier's credit limit is refused, one within it is saved.</summary>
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
            supplier.CompanyName = "Timber Yard";
            supplier.BuyingDetails.CreditLimit.Value = 100m;
            var supplierId = cards.InsertItem(supplier).Id;
            var quotes = _file.Application.CreateService<IPurchaseQuoteService>(_file.CompanyFile);
            var quote = quotes.GetNewItem();
            quote.CardId = supplierId;
            quote.EventId = "PQ0002";
            quote.DateOccurred = new DateTime(2026, 5, 4);
            var line = quotes.GetNewLine();
            line.Description = "Planks";
            line.AccountId = _file.Application.CreateService<IAccountService>(_file.CompanyFile).GetDetailAccounts().First(a => a.AccountType == AccountType.Expense).Id;
            line.Amount.Value = 150m;
            quote.Lines.Add(line);

            var refused = Assert.Throws<HuxleyValidationException>(() => quotes.InsertItem(quote));
            var result = Assert.Single(refused.Results);
            Assert.Equal((Severity.Error, ValidationCodes.PurchaseQuote_CreditLimitExceeded), (result.Severity, result.Code));

            line.Amount.Value = 90m;
            Assert.True(quotes.InsertItem(quote).Id > 0);
        }
    }
}
