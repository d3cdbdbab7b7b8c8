using System;
using System.Linq;
using Huxley.Services.Tests.PayrollAU;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Accounting;
using VALNEVIK.Huxley.ValidationFramework;
using Xunit;

namespace Huxley.Services.Tests.Validation
{
    /// <summary>
    /// Payments (spend money): a payment out of an account that is not a cash account, or with a statement text
    /// longer than its rule allows, is refused through the service's save; a good one is saved.
    /// </summary>
    public class PaymentSaveValidationTests : IClassFixture<TestCompanyFile>
    {
        private readonly TestCompanyFile _file;

        public PaymentSaveValidationTests(TestCompanyFile file)
        {
            _file = file;
        }

        private ICashPaymentService Service => _file.Application.CreateService<ICashPaymentService>(_file.CompanyFile);

        private ICashPaymentEvent NewPayment(string eventId, int accountId, string statement)
        {
            var payment = Service.GetNewItem();
            payment.EventId = eventId;
            payment.DateOccurred = new DateTime(2026, 5, 4);
            payment.AccountId = accountId;
            payment.Amount.Value = 40m;
            payment.Text01 = statement;
            var line = Service.GetNewLine();
            line.AccountId = 12;
            line.Amount.Value = 40m;
            payment.Lines.Add(line);
            return payment;
        }

        [Fact]
        public void SpendMoney_FromANonCashAccountOrWithATooLongStatementIsRefused_AGoodOneIsSaved()
        {
            var bank = _file.Account("Cheque Account", AccountType.Asset, SubAccountType.BankBalance);

            var notCash = Assert.Throws<HuxleyValidationException>(() => Service.InsertItem(NewPayment("CP0901", 11, null)));
            var result = Assert.Single(notCash.Results);
            Assert.Equal(ValidationCodes.AccountMustBeCashAccount, result.Code);
            Assert.Equal(Severity.Error, result.Severity);

            var tooLong = Assert.Throws<HuxleyValidationException>(() => Service.InsertItem(NewPayment("CP0902", bank, "STATEMENT 12345678X")));
            Assert.Contains(tooLong.Results, r => r.PropertyName == "Text01" && r.Message == "Text01 maximum length is 18");

            var saved = Service.InsertItem(NewPayment("CP0903", bank, "STATEMENT 12345678"));
            Assert.Equal("STATEMENT 12345678", Service.GetItemById(saved.Id).Text01);
        }
    }
}
