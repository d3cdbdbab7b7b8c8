using System;
using System.Linq;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Accounting;
using VALNEVIK.Huxley.API.Services.Entities;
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

        private ITaxCode Gst => _file.Application.CreateService<ITaxCodeService>(_file.CompanyFile).GetTaxCodeByCode("GST");

        /// <summary>A bill on the payables account (11) with one service line on account 12, taxed with GST.</summary>
        private IPurchaseEvent NewBill(string eventId, decimal amount)
        {
            var bill = Service.GetNewItem();
            bill.EventId = eventId;
            bill.DateOccurred = new DateTime(2026, 3, 10);
            bill.AccountId = 11;
            bill.Memo = "office supplies";
            var line = Service.GetNewLine();
            line.AccountId = 12;
            line.Amount.Value = amount;
            line.Description = "paper";
            bill.Lines.Add(line);
            return Service.SetTax(bill, 0, Gst);
        }

        [Fact]
        public void InsertItem_SavesTheBillWithItsTax_AndAJournalCreditingPayablesWithTheTotal()
        {
            var saved = Service.InsertItem(NewBill("PB0001", 100m));

            var read = Service.GetItemById(saved.Id);
            Assert.Equal(100m, read.Amount.Value);
            Assert.Equal(10m, read.EffectiveTaxAmount.Value);
            Assert.Equal(Gst.Id, read.Lines.OfType<VALNEVIK.Huxley.API.Entities.Lines.IPurchaseEventLine>().Single().TaxTransaction.TaxCodeId);
            var journal = _file.Application.CreateService<IJournalService>(_file.CompanyFile).GetTransactionsByEvent(saved.Id).Single();
            Assert.Equal(110m, journal.JournalLines.Single(l => l.AccountId == 11 && l.IsCredit).Amount.Value);
            Assert.Equal(100m, journal.JournalLines.Single(l => l.AccountId == 12 && !l.IsCredit).Amount.Value);
            Assert.Equal(10m, journal.JournalLines.Single(l => !l.IsCredit && l.AccountId != 12).Amount.Value);
        }
    }
}
