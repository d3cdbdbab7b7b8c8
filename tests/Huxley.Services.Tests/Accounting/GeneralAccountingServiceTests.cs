/*
 * Posts a balanced general journal entry and follows it through the system. The entry debits 120
 * to account 22 and credits 120 to account 12. The test checks the single journal transaction it
 * produces, reads the entry back, builds its reversal and finds it again through the event
 * helper's lookup by id. The Service property calls CreateService on every access, so each use
 * works through whatever instance that call returns.
 */
using System;
using System.Linq;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Accounting;
using VALNEVIK.Huxley.API.Services.Helpers.EventHelper;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using Xunit;

namespace Huxley.Services.Tests.Accounting
{
    public class GeneralAccountingServiceTests : IClassFixture<TestCompanyFile>
    {
        private readonly TestCompanyFile _file;

        public GeneralAccountingServiceTests(TestCompanyFile file)
        {
            _file = file;
        }

        private IGeneralAccountingService Service => _file.Application.CreateService<IGeneralAccountingService>(_file.CompanyFile);

        /// <summary>
        /// Builds the entry but does not save it. Its two lines carry equal amounts on opposite
        /// sides, so debits and credits balance at 120.
        /// </summary>
        private IGeneralAccountingEvent NewEntry(string eventId)
        {
            var entry = Service.GetNewItem();
            entry.EventId = eventId;
            entry.DateOccurred = new DateTime(2026, 8, 4);
            entry.Memo = "accrual";
            entry.Lines.Add(new GeneralAccountingEventLine { AccountId = 22, IsCredit = false, AmountValue = 120m, Description = "rent" });
            entry.Lines.Add(new GeneralAccountingEventLine { AccountId = 12, IsCredit = true, AmountValue = 120m, Description = "accrued" });
            return entry;
        }

        [Fact]
        public void InsertItem_PostsItsLines_ReversalFlipsThem_AndTheHelperFindsIt()
        {
            var saved = Service.InsertItem(NewEntry("GJ0001"));

            // Single also asserts that the event produced exactly one journal transaction.
            var journal = _file.Application.CreateService<IJournalService>(_file.CompanyFile).GetTransactionsByEvent(saved.Id).Single();
            Assert.Equal(SourceJournalType.GeneralJournal, journal.SourceJournalType);
            Assert.Equal(120m, journal.JournalLines.Single(l => l.AccountId == 22 && !l.IsCredit).Amount.Value);
            Assert.Equal(120m, journal.JournalLines.Single(l => l.AccountId == 12 && l.IsCredit).Amount.Value);

            var read = Service.GetItemById(saved.Id);
            // Comparing sequences also checks that the lines come back in the order they were
            // added.
            Assert.Equal(new[] { "rent", "accrued" }, read.Lines.Select(l => l.Description));

            // The reversal is built from the read-back entry, and the debit line on account 22 is
            // expected to come out as a credit.
            var reversal = Service.GetReversal(read);
            Assert.True(reversal.IsReversal);
            Assert.True(reversal.Lines.Single(l => l.AccountId == 22).IsCredit);

            var found = _file.Application.CreateService<IEventHelper>(_file.CompanyFile).GetBusinessEvent(saved.Id);
            Assert.Equal("GJ0001", found.EventId);
        }
    }
}
