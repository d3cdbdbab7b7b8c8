/*
 * Tests that saving or validating a tax transaction is refused when its tax code is missing or a
 * component posts to a missing or non-postable account, and that a collected component on a
 * freight-behaviour tax code is accepted without a real account. All tests share one company file,
 * so the supplier, quote and tax code they insert stay in it for later tests.
 */
using System;
using System.Linq;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Accounting;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.API.Services.Validation;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.ValidationFramework;
using Xunit;

namespace Huxley.Services.Tests.Validation
{
    /// <summary>The tax transaction rules: its tax code must exist, its components must post to postable accounts.</summary>
    public class TaxTransactionSaveValidationTests : IClassFixture<TestCompanyFile>
    {
        /// <summary>
        /// One fixture instance serves every test in the class, so records inserted here are
        /// visible to the others; tests should not depend on their order.
        /// </summary>
        private readonly TestCompanyFile _file;

        public TaxTransactionSaveValidationTests(TestCompanyFile file)
        {
            _file = file;
        }

        [Fact]
        public void PurchaseQuote_ALineWhoseTaxPostsToAHeaderAccountIsRefused_OnTheGstPaidAccountItIsSaved()
        {
            var cards = _file.Service<ICardService>();
            var supplier = cards.GetNewSupplier();
            supplier.BuyingDetails.TaxCodeId = supplier.BuyingDetails.FreightTaxCodeId = 1;
            supplier.CompanyName = "Tax Test Supplies";
            var quotes = _file.Service<IPurchaseQuoteService>();
            var quote = quotes.GetNewItem();
            quote.CardId = cards.InsertItem(supplier).Id;
            quote.EventId = "PQ0700";
            quote.DateOccurred = new DateTime(2026, 8, 4);
            var line = quotes.GetNewLine();
            line.AccountId = 22;
            line.Amount.Value = 100m;
            quote.Lines.Add(line);
            // SetTax applies GST to the line at index 0, which builds the line's tax transaction
            // with a single component; its default account is checked next.
            quotes.SetTax(quote, 0, _file.Service<ITaxCodeService>().GetTaxCodeByCode("GST"));
            var component = (IPostableComponent)line.TaxTransaction.Component.Single();
            Assert.Equal(10, component.AccountId);
            component.AccountId = 8; // GST Liabilities, a header

            // The insert fails with exactly one result, an error coded AccountIsNotPostable, so
            // the header account is the only fault found.
            var refused = Assert.Throws<HuxleyValidationException>(() => quotes.InsertItem(quote));
            var result = Assert.Single(refused.Results);
            Assert.Equal((Severity.Error, ValidationCodes.AccountIsNotPostable), (result.Severity, result.Code));

            // Only the component's account changes before the same quote inserts, which shows the
            // refusal came from the account alone.
            component.AccountId = 10;
            Assert.True(quotes.InsertItem(quote).Id > 0);
        }

        [Fact]
        public void ATaxTransactionOnAMissingTaxCode_OrPostingToAMissingAccount_IsRefused()
        {
            var validation = _file.Service<IValidationService>();
            // Tax code 1 with account 9 validates with no results; each later step breaks one
            // field, so the single result can be traced to it.
            var transaction = new TaxTransaction { TaxCodeId = 1, IsCollected = true, Date = new DateTime(2026, 8, 4) };
            transaction.Component.Add(new ClaimableComponent { TaxCodeId = 1, AccountId = 9 });
            Assert.Empty(validation.Validate(transaction));

            // Account 999 is not in the file, which gives AccountIsMissing.
            transaction.Component[0].AccountId = 999;
            Assert.Equal(ValidationCodes.AccountIsMissing, Assert.Single(validation.Validate(transaction)).Code);

            transaction.Component[0].AccountId = 9;
            // The account is restored first so that only the tax code fault is reported, and it is
            // tied to the TaxCodeId property.
            transaction.TaxCodeId = 999;
            var missingCode = Assert.Single(validation.Validate(transaction));
            Assert.Equal(("TaxCodeId", ValidationCodes.TaxCodeDoesNotExist), (missingCode.PropertyName, missingCode.Code));
        }

        [Fact]
        public void ACollectedComponentOnAFreightTaxCode_NeedsNoAccount()
        {
            var codes = _file.Service<ITaxCodeService>();
            var freight = (TaxCode)codes.GetNewItem();
            freight.Code = "FRT";
            freight.Description = "Freight tax";
            freight.TaxCodeType = (short)TaxCodeType.GST;
            freight.CalculationMethod = "BasicProportional";
            freight.RoundingMethod = "RoundMoney";
            // The FreightTax collected behaviour is why the collected component's account 999
            // yields no AccountIsMissing result here, unlike the previous test.
            freight.CollectedBehaviour = (int)TransactionType.FreightTax;
            var transaction = new TaxTransaction { TaxCodeId = codes.InsertItem(freight).Id, IsCollected = true, Date = new DateTime(2026, 8, 4) };
            transaction.Component.Add(new ClaimableComponent { TaxCodeId = transaction.TaxCodeId, AccountId = 999 });

            Assert.Empty(_file.Service<IValidationService>().Validate(transaction));
        }
    }
}
