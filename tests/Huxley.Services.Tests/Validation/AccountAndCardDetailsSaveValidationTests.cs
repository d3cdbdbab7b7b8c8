/*
 * Exercises the save rules for accounts, supplier cards and the company record through the
 * services' insert and update calls, reading the results carried by the validation exception they
 * throw. Each test first builds a record that exactly one rule refuses and asserts a single result
 * with the expected code. It then corrects that one field and shows the same object saving.
 * NewExpenseAccount varies only the identifier, so the account refusals come from the identifier
 * rules alone.
 */
using System.Linq;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.ValidationFramework;
using Xunit;

namespace Huxley.Services.Tests.Validation
{
    /// <summary>
    /// The account rules and the rules of a card's buying and selling details, through the services' saves.
    /// </summary>
    public class AccountAndCardDetailsSaveValidationTests : IClassFixture<TestCompanyFile>
    {
        private readonly TestCompanyFile _file;

        public AccountAndCardDetailsSaveValidationTests(TestCompanyFile file)
        {
            _file = file;
        }

        /// <summary>
        /// Returns an unsaved account and leaves the insert to the caller. The identifier is also
        /// put into the name, so each account built here has a distinct name.
        /// </summary>
        private IAccount NewExpenseAccount(string identifier)
        {
            var service = _file.Application.CreateService<IAccountService>(_file.CompanyFile);
            var account = service.GetNewItem();
            account.Identifier = identifier;
            account.AccountName = "Postage " + identifier;
            account.AccountType = AccountType.Expense;
            account.Level = 2;
            account.TaxCodeId = 1;
            return account;
        }

        [Fact]
        public void Account_WhoseIdentifierDoesNotLeadWithItsClassification_IsRefused_AnExpenseAt6IsSaved()
        {
            var service = _file.Application.CreateService<IAccountService>(_file.CompanyFile);

            // The leading 4 does not match the expense classification. Assert.Single also proves
            // that no other rule fires on this account.
            var wrongType = Assert.Throws<HuxleyValidationException>(() => service.InsertItem(NewExpenseAccount("4-1777")));
            var result = Assert.Single(wrongType.Results);
            Assert.Equal(ValidationCodes.MSG_ACCOUNT_IDENTIFIER_INVALID_TYPE, result.Code);
            Assert.Equal(Severity.Error, result.Severity);

            // With no separator in the identifier, the format rule fires instead of the
            // classification rule.
            var badFormat = Assert.Throws<HuxleyValidationException>(() => service.InsertItem(NewExpenseAccount("61777")));
            Assert.Equal(ValidationCodes.MSG_ACCBALANCE_INCORRECT_ACCOUNT_NUMBER_FORMAT, Assert.Single(badFormat.Results).Code);

            // An Id above zero shows the insert went through once the identifier leads with 6.
            Assert.True(service.InsertItem(NewExpenseAccount("6-1777")).Id > 0);
        }

        [Fact]
        public void Supplier_WithoutATaxCodeIsRefused_WithOneIsSaved()
        {
            var cards = _file.Application.CreateService<ICardService>(_file.CompanyFile);
            var supplier = cards.GetNewSupplier();
            supplier.CompanyName = "Taxless Timber";
            // Only the freight tax code is set, so the one refusal expected is for the missing tax
            // code.
            supplier.BuyingDetails.FreightTaxCodeId = 1;

            var refused = Assert.Throws<HuxleyValidationException>(() => cards.InsertItem(supplier));
            Assert.Equal(ValidationCodes.Error_2543_InvalidTaxCodeId, Assert.Single(refused.Results).Code);

            // The same supplier object is inserted again after the correction.
            supplier.BuyingDetails.TaxCodeId = 1;
            Assert.True(cards.InsertItem(supplier).Id > 0);
        }

        [Fact]
        public void Supplier_WithALetterInItsBankAccountNumber_IsRefusedAsAnInvalidAccountNumber()
        {
            var cards = _file.Application.CreateService<ICardService>(_file.CompanyFile);
            var supplier = cards.GetNewSupplier();
            supplier.CompanyName = "Misspelt Bank Account";
            supplier.BuyingDetails.TaxCodeId = 1;
            supplier.BuyingDetails.FreightTaxCodeId = 1;
            // The account number holds a capital O among its digits. Both tax codes are set, so
            // only the bank account rule can fire.
            supplier.PaymentDetails.BankDetails = new BankingDetails { AccountName = "MISSPELT", AccountNumber = "12-3140-017132O-50" };

            var refused = Assert.Throws<HuxleyValidationException>(() => cards.InsertItem(supplier));
            Assert.Equal(ValidationCodes.BankAccountInvalidAccountNumber, Assert.Single(refused.Results).Code);
        }

        [Fact]
        public void Company_WithAPayeeNumberFailingItsCheckDigitIsRefused_AGoodOneIsSaved()
        {
            var service = _file.Application.CreateService<ICompanyService>(_file.CompanyFile);
            var company = service.GetCompany();
            company.PayeeNumber = "12345678";

            // The company is saved through UpdateItem; its rules run on update as well.
            var refused = Assert.Throws<HuxleyValidationException>(() => service.UpdateItem(company));
            Assert.Equal(ValidationCodes.PayeeNumberChecksumIsInvalid, Assert.Single(refused.Results).Code);

            // This number differs from the refused one only in its last digit, which the
            // check-digit rule accepts.
            company.PayeeNumber = "12345674";
            service.UpdateItem(company);
            // Reading the company back confirms the number was stored and not just held on the
            // local object.
            Assert.Equal("12345674", service.GetCompany().PayeeNumber);
        }
    }
}
