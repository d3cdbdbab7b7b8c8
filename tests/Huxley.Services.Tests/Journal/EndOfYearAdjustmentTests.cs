using System;
using System.Linq;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.Services.Accounting;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.DataAccessLayer;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.API.Journal;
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

        private int Add<T>(HuxleyDataContext uow, T entity) where T : EntityBase
        {
            uow.GetTable<T>().InsertOnSubmit(entity);
            uow.SubmitChanges();
            return entity.Id;
        }

        [Fact]
        public void AJournalInTheClosedYearMovesItsProfitFromCurrentToRetainedEarnings()
        {
            int bank, income, eventId;
            var currentEarnings = _file.CompanyFile.DefaultAccountSettingsService.GetDefaultAccount(DefaultAccountSettingType.CurrentEarnings).AccountId.Value;
            var retainedEarnings = _file.CompanyFile.DefaultAccountSettingsService.GetDefaultAccount(DefaultAccountSettingType.RetainedEarnings).AccountId.Value;
            using (var uow = (HuxleyDataContext)_file.CompanyFile.GetNewUnitOfWork())
            {
                // Financial year 2027 ends in June: it starts on 1 July 2026.
                Add(uow, new AccountingProperties { CurrentFiscalYear = 2027, LastFiscalMonth = 6, NumberPeriods = 12 });
                bank = Add(uow, new Account { Identifier = "1-1100", AccountType = AccountType.Asset });
                income = Add(uow, new Account { Identifier = "4-1000", AccountType = AccountType.Income });
                foreach (var account in new[] { bank, income })
                {
                    Add(uow, new AccountBalance { AccountId = account });
                }
                eventId = Add(uow, new BusinessEvent { EventId = "GJ000001", DateOccurred = new DateTime(2026, 6, 15) });
            }

            var service = (ISAPIJournalService)_file.Application.CreateService<IJournalService>(_file.CompanyFile);
            var transaction = (ISAPIJournalTransaction)service.GetNewJournalTransaction(SourceJournalType.GeneralJournal, new DateTime(2026, 6, 15));
            transaction.BusinessEventID = eventId;
            service.AddLineIntoTransaction(transaction, service.GetNewJournalLine(bank, 200m, 0m, false, null, null));
            service.AddLineIntoTransaction(transaction, service.GetNewJournalLine(income, 200m, 0m, true, null, null));
            using (var uow = (HuxleyDataContext)_file.CompanyFile.GetNewUnitOfWork())
            {
                service.InsertTransaction(uow, transaction, true, null);
                uow.SubmitChanges();
            }

            using var read = (HuxleyDataContext)_file.CompanyFile.GetNewUnitOfWork(true);
            var adjustment = _file.Application.CreateService<ISAPIGeneralAccountingEventService>(_file.CompanyFile)
                .GetEndOfYearAdjustmentTransactions(read, new DateTime(2026, 6, 15), "End of Year Adjustment").Single();
            Assert.Equal(new DateTime(2026, 7, 1), adjustment.DateOccurred);
            Assert.Equal(new[] { (currentEarnings, false), (retainedEarnings, true) }.OrderBy(l => l.Item1),
                adjustment.Lines.Select(l => (l.AccountId.Value, l.IsCredit)).OrderBy(l => l.Item1));
            Assert.All(adjustment.Lines, l => Assert.Equal(200m, l.Amount.Value));
        }
    }
}
