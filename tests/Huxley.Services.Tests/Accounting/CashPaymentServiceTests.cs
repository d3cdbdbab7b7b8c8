using System;
using System.Linq;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Accounting;
using VALNEVIK.Huxley.API;
using Xunit;

namespace Huxley.Services.Tests.Accounting
{
    public class CashPaymentServiceTests : IClassFixture<TestCompanyFile>
    {
        private readonly TestCompanyFile _file;

        public CashPaymentServiceTests(TestCompanyFile file)
        {
            _file = file;
        }

        private ICashPaymentService Service => _file.Application.CreateService<ICashPaymentService>(_file.CompanyFile);

        [Fact]
        public void InsertItem_SpendsMoneyFromTheBank_WithAJournalCreditingTheBankAndDebitingTheLine()
        {
            var payment = Service.GetNewItem();
            payment.EventId = "CP0001";
            payment.DateOccurred = new DateTime(2026, 3, 2);
            payment.AccountId = 11;
            payment.Amount.Value = 80m;
            payment.Memo = "stationery";
            var line = Service.GetNewLine();
            line.AccountId = 12;
            line.Amount.Value = 80m;
            line.Description = "paper";
            payment.Lines.Add(line);

            var saved = Service.InsertItem(payment);

            var read = Service.GetItemById(saved.Id);
            Assert.Equal("paper", read.Lines.Single().Description);
            var journal = _file.Application.CreateService<IJournalService>(_file.CompanyFile).GetTransactionsByEvent(saved.Id).Single();
            Assert.Equal(80m, journal.JournalLines.Single(l => l.AccountId == 11 && l.IsCredit).Amount.Value);
            Assert.Equal(80m, journal.JournalLines.Single(l => l.AccountId == 12 && !l.IsCredit).Amount.Value);
        }
    }
}
