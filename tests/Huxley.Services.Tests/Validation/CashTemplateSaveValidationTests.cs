/*
 * Checks what the spend money and receive money template rules refuse when templates are saved
 * through their services, and which templates are saved. Local factory functions build templates
 * that differ only in account and card, so each insert isolates one rule. Cards and sales are
 * written straight through the data context to set up the state a rule looks at. Bank resolves the
 * cheque account through the fixture each time it is read.
 */
using System.Linq;
using Huxley.Services.Tests.PayrollAU;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.EventTemplates;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.DataAccessLayer;
using VALNEVIK.Huxley.ValidationFramework;
using Xunit;

namespace Huxley.Services.Tests.Validation
{
    /// <summary>
    /// Spend money and receive money templates: what their rules refuse through the template service's save, and a good
    /// one saved.
    /// </summary>
    public class CashTemplateSaveValidationTests : IClassFixture<TestCompanyFile>
    {
        private readonly TestCompanyFile _file;

        public CashTemplateSaveValidationTests(TestCompanyFile file)
        {
            _file = file;
        }

        private int Bank => _file.Account("Cheque Account", AccountType.Asset, SubAccountType.BankBalance);

        [Fact]
        public void SpendMoneyTemplate_FromANonCashAccount_OrFromTheBankChargeAccountWithoutACard_IsRefused_WithASupplierItIsSaved()
        {
            // This account is linked as the default bank-charge account, which brings in the rule
            // that such templates need a card.
            var chargesAccount = _file.Account("Bank Charges Account", AccountType.Asset, SubAccountType.BankBalance);
            _file.Link(DefaultAccountSettingType.BankCharge, chargesAccount);
            int supplierId;
            // The cast to the data context is what makes GetTable available. The supplier's Id is
            // read only after SubmitChanges, once the insert has run.
            using (var uow = (HuxleyDataContext)_file.CompanyFile.GetNewUnitOfWork())
            {
                var supplier = new Card { Type = CardType.Supplier, Name = "The Bank" };
                uow.GetTable<Card>().InsertOnSubmit(supplier);
                uow.SubmitChanges();
                supplierId = supplier.Id;
            }
            var templates = _file.Application.CreateService<ICashPaymentEventTemplateService>(_file.CompanyFile);
            // Every template built here carries the same amount, so only the account and card
            // decide which rule fires.
            CashPaymentEventTemplate Template(string name, int accountId, int? cardId = null) =>
                new CashPaymentEventTemplate { Name = name, AccountId = accountId, CardId = cardId, AmountValue = 15m };

            // The assert expects account 12 to be refused as not a cash account, with error
            // severity, as the only result.
            var notCash = Assert.Throws<HuxleyValidationException>(() => templates.InsertItem(Template("Fees", 12)));
            Assert.Equal((ValidationCodes.AccountMustBeCashAccount, Severity.Error), notCash.Results.Select(r => (r.Code, r.Severity)).Single());

            // The charges account is a bank balance, so it passes the cash rule. Being the default
            // bank-charge account, it still needs a card.
            var noCard = Assert.Throws<HuxleyValidationException>(() => templates.InsertItem(Template("Fees", chargesAccount)));
            Assert.Equal(ValidationCodes.CashPaymentEventTemplateCardMandatoryForDefaultBankChargeAccount, noCard.Results.Single().Code);

            // Adding the supplier as card satisfies the card rule, and reading the template back
            // shows the card was stored.
            var saved = templates.InsertItem(Template("Fees", chargesAccount, supplierId));
            Assert.Equal(supplierId, templates.GetItemById(saved.Id).CardId);
        }

        [Fact]
        public void ReceiveMoneyTemplate_IntoAnAccountThatIsMissingOrNoCashAccount_IsRefused_IntoTheBankItIsSaved_FromACustomerWithSalesWithAWarning()
        {
            var templates = _file.Application.CreateService<ICashReceiptEventTemplateService>(_file.CompanyFile);
            CashReceiptEventTemplate Template(int accountId, int? cardId = null) => new CashReceiptEventTemplate { Name = "Interest", AccountId = accountId, CardId = cardId, AmountValue = 5m };

            // The test expects no account with this Id. Contains is used because the missing
            // account may bring other results with it.
            var missing = Assert.Throws<HuxleyValidationException>(() => templates.InsertItem(Template(9999)));
            Assert.Contains(missing.Results, r => r.Code == ValidationCodes.CRTMPL_AccountNotFound && r.Severity == Severity.Error);

            // The same account 12 is refused here under the receipt template's own code, which
            // asks for a bank or credit card account.
            var notCash = Assert.Throws<HuxleyValidationException>(() => templates.InsertItem(Template(12)));
            Assert.Equal(ValidationCodes.CRTEMPL_AccountMustBeBankOrCreditCard, notCash.Results.Single().Code);

            Assert.Equal(Bank, templates.GetItemById(templates.InsertItem(Template(Bank)).Id).AccountId);

            var customerId = _file.NewCustomer("Customer With Sales", 0m);
            using (var uow = (HuxleyDataContext)_file.CompanyFile.GetNewUnitOfWork())
            {
                // A bare sale is written directly for the customer, so the customer has sales
                // without going through the sale service.
                uow.GetTable<SaleEvent>().InsertOnSubmit(new SaleEvent { CardId = customerId, EventId = "S0901" });
                uow.SubmitChanges();
            }
            // The overload with results saves the template and hands back the warnings instead of
            // throwing.
            Assert.True(templates.InsertItem(Template(Bank, customerId), out var results).Id > 0);
            // The rule reports the customer's sales with the code named for a supplier's.
            Assert.Equal((ValidationCodes.CAFE_SupplierHasSales, Severity.Warning), results.Select(r => (r.Code, r.Severity)).Single());
        }

        [Fact]
        public void SpendAndReceiveMoneyTemplates_WithoutAnAccount_AreSaved()
        {
            var payments = _file.Application.CreateService<ICashPaymentEventTemplateService>(_file.CompanyFile);
            var receipts = _file.Application.CreateService<ICashReceiptEventTemplateService>(_file.CompanyFile);

            // Neither template's rules demand an account: both save and read back with a null
            // AccountId.
            Assert.Null(payments.GetItemById(payments.InsertItem(new CashPaymentEventTemplate { Name = "Rent", AmountValue = 900m }).Id).AccountId);
            Assert.Null(receipts.GetItemById(receipts.InsertItem(new CashReceiptEventTemplate { Name = "Rent In", AmountValue = 900m }).Id).AccountId);
        }
    }
}
