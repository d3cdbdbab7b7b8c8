/*
 * Checks the end-of-year adjustment for a general journal dated in the previous financial year. A
 * 200 income journal is stored. The service, asked for adjustments at that date, must return one
 * transaction that moves the 200 from current earnings to retained earnings. Both earnings
 * accounts come from the company's default account settings.
 */
using System;
using System.Linq;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Services.Accounting;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.DataAccessLayer;
using VALNEVIK.Huxley.Services.API.EntityServices;
using Xunit;

namespace Huxley.Services.Tests.Journal
{
    public class EndOfYearAdjustmentTests : IClassFixture<TestCompanyFile>
    {
        private readonly TestCompanyFile _file;

        public EndOfYearAdjustmentTests(TestCompanyFile file)
        {
            _file = file;
        }

        [Fact]
        public void AJournalInTheClosedYearMovesItsProfitFromCurrentToRetainedEarnings()
        {
            var currentEarnings = _file.CompanyFile.DefaultAccountSettingsService.GetDefaultAccount(DefaultAccountSettingType.CurrentEarnings).AccountId.Value;
            var retainedEarnings = _file.CompanyFile.DefaultAccountSettingsService.GetDefaultAccount(DefaultAccountSettingType.RetainedEarnings).AccountId.Value;
            var accounts = _file.Service<IAccountService>();
            var journals = _file.Service<IGeneralAccountingService>();
            var entry = journals.GetNewItem();
            // Financial year 2027 ends in June: it starts on 1 July 2026.
            entry.DateOccurred = new DateTime(2026, 6, 15);
            entry.Lines.Add(new GeneralAccountingEventLine { AccountId = accounts.GetAccountByIdentifier("1-1110").Id, IsCredit = false, AmountValue = 200m });
            entry.Lines.Add(new GeneralAccountingEventLine { AccountId = accounts.GetAccountByIdentifier("4-1000").Id, IsCredit = true, AmountValue = 200m });
            // The expected number GJ000001 holds only while this is the first general journal
            // stored in the fixture's company file.
            Assert.Equal("GJ000001", journals.InsertItem(entry).EventId);

            // The using declaration disposes this unit of work when the test method ends.
            using var read = (HuxleyDataContext)_file.CompanyFile.GetNewUnitOfWork(true);
            var adjustment = _file.Application.CreateService<ISAPIGeneralAccountingEventService>(_file.CompanyFile)
                .GetEndOfYearAdjustmentTransactions(read, new DateTime(2026, 6, 15), "End of Year Adjustment").Single();
            // The adjustment is dated on the first day of the next financial year, the day after
            // the year holding the journal ends.
            Assert.Equal(new DateTime(2026, 7, 1), adjustment.DateOccurred);
            // Both sides are sorted by account id, so the check does not depend on line order.
            // Current earnings is debited and retained earnings credited, each by the journal's
            // 200 profit.
            Assert.Equal(new[] { (currentEarnings, false), (retainedEarnings, true) }.OrderBy(l => l.Item1),
                adjustment.Lines.Select(l => (l.AccountId.Value, l.IsCredit)).OrderBy(l => l.Item1));
            Assert.All(adjustment.Lines, l => Assert.Equal(200m, l.Amount.Value));
        }
    }
}
