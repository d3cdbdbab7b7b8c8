/*
 * Exercises the job service against one company file shared by every test in the class. Jobs are
 * created through the service, then read back by identifier, under their header, and through the
 * balance, register, cache and budget services that follow them. Each test uses its own job
 * identifiers, because the shared file keeps the jobs written by earlier tests. Header and child
 * tests insert the header first and keep the copy it returns, since the child needs the header's
 * saved Id as its ParentJobId.
 */
using System;
using System.Linq;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Accounting;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.DataAccessLayer;
using VALNEVIK.Huxley.DataAccessLayer.Data;
using VALNEVIK.Huxley.Services.API.EntityServices;
using Xunit;

namespace Huxley.Services.Tests.Entities
{
    public class JobServiceTests : IClassFixture<TestCompanyFile>
    {
        private readonly TestCompanyFile _file;

        public JobServiceTests(TestCompanyFile file)
        {
            _file = file;
        }

        private IJobService Service
        {
            // CreateService is called on every read of this property, so what persists between
            // calls is only what the company file holds.
            get { return _file.Application.CreateService<IJobService>(_file.CompanyFile); }
        }

        [Fact]
        public void NewJob_IsSaved_AndFoundByItsNumber()
        {
            var job = Service.GetNewItem();
            job.Identifier = "J100";
            job.Name = "Fit-out";
            Service.InsertItem(job);

            // The job is read back by its identifier rather than through the inserted object, so
            // Name must have been stored and not just kept on the in-memory job.
            var saved = Service.GetJobByIdentifier("J100");

            Assert.Equal("Fit-out", saved.Name);
            Assert.Contains(Service.GetDetailJobs(), j => j.Identifier == "J100");
        }

        [Fact]
        public void ChildJob_IsListedUnderItsHeader_AndGetsACache()
        {
            var header = Service.GetNewItem();
            header.Identifier = "H1";
            header.Name = "Building";
            header.IsHeader = true;
            // The returned item is kept because its Id is what the child's ParentJobId and the
            // later lookups rely on.
            header = Service.InsertItem(header);

            var child = Service.GetNewItem();
            child.Identifier = "H1-1";
            child.Name = "Foundations";
            child.ParentJobId = header.Id;
            child = Service.InsertItem(child);

            // GetDetailJobs(header) must list exactly the one child, and the header itself is not
            // part of the result.
            Assert.Equal(new[] { "H1-1" }, Service.GetDetailJobs(header).Select(j => j.Identifier));
            // Children on the re-read header holds job Ids, and the child's insert alone must have
            // added its Id there.
            Assert.Contains(child.Id, Service.GetItemById(header.Id).Children);
            var caches = _file.Application.CreateService<IJobCacheService>(_file.CompanyFile).GetAllItems();
            // Cache items are cast to JobCache to reach JobId, and one of them must belong to the
            // new child.
            Assert.Contains(caches, c => ((JobCache)c).JobId == child.Id);
        }
            [Fact]
        public void JobBalancesAndRegisters_RollUpToTheHeaderJob()
        {
            var header = Service.GetNewItem();
            header.Identifier = "R1";
            header.Name = "Roll-up";
            header.IsHeader = true;
            header = Service.InsertItem(header);
            var child = Service.GetNewItem();
            child.Identifier = "R1-1";
            child.Name = "Roll-up child";
            child.ParentJobId = header.Id;
            child = Service.InsertItem(child);
            var accounts = _file.Application.CreateService<IAccountService>(_file.CompanyFile);
            var income = accounts.GetNewItem();
            income.Identifier = "4-1950";
            income.AccountName = "Job income";
            income.AccountType = AccountType.Income;
            income.Level = 2;
            income.TaxCodeId = 1;
            var incomeId = accounts.InsertItem(income).Id;

            // The casts are needed because SetOpeningBalanceAndUpdateChanges and AddToRegister are
            // called through the ISAPI interfaces.
            var balances = (ISAPIJobBalanceService)_file.Application.CreateService<IJobBalanceService>(_file.CompanyFile);
            balances.SetOpeningBalanceAndUpdateChanges(child, incomeId, 250m);
            var registers = (ISAPIJobRegisterService)_file.Application.CreateService<IJobRegisterService>(_file.CompanyFile);
            // The register row is written inside this unit of work and is only stored by
            // SubmitChanges. The read further down opens a separate unit of work, passing true.
            using (var ds = _file.CompanyFile.GetNewUnitOfWork(false))
            {
                registers.AddToRegister(ds, child.Id, incomeId, 2026, 11, 80m, false);
                ((ISubmittableContext)ds).SubmitChanges();
            }

            // The 250 opening balance was set on the child only, so finding it on the header's
            // balance for the same account shows the roll-up. Single fails if the header holds
            // more than one balance for that account.
            Assert.Equal(250m, balances.GetItemsByJobId(header.Id).Single(b => b.AccountId == incomeId).OpeningBalance);
            using (var ds = _file.CompanyFile.GetNewUnitOfWork(true))
            {
                // The header's register must hold a single row, whose Income is the child's 80.
                Assert.Equal(80m, registers.GetItemsByJob(ds, header.Id).Single().Income);
            }
        }

        [Fact]
        public void GeneralJournal_WithAJobOnAnIncomeAndAnExpenseLine_ShowsInTheJobsRegisterBalanceAndCache()
        {
            var job = Service.GetNewItem();
            job.Identifier = "GJ-JOB";
            job.Name = "Journal job";
            job = Service.InsertItem(job);
            // Accounts come from the chart the company file already holds, and only postable ones
            // are kept so the journal lines below can post to them.
            var accounts = _file.Application.CreateService<IAccountService>(_file.CompanyFile).GetAllItems().Where(a => a.IsPostable).ToList();
            var incomeId = accounts.First(a => a.AccountType == AccountType.Income).Id;
            var expenseId = accounts.First(a => a.AccountType == AccountType.Expense).Id;
            var bankId = accounts.First(a => a.SubType == SubAccountType.Bank).Id;
            var journals = _file.Application.CreateService<IGeneralAccountingService>(_file.CompanyFile);
            var entry = journals.GetNewItem();
            entry.EventId = "GJ-JOB1";
            entry.DateOccurred = new DateTime(2026, 8, 4);
            entry.Memo = "job work";
            // The entry balances: a 300 credit against debits of 120 and 180. Only the income and
            // expense lines carry the job, so the bank line should reach none of the job's
            // records.
            entry.Lines.Add(new GeneralAccountingEventLine { AccountId = incomeId, IsCredit = true, AmountValue = 300m, JobId = job.Id });
            entry.Lines.Add(new GeneralAccountingEventLine { AccountId = expenseId, IsCredit = false, AmountValue = 120m, JobId = job.Id });
            entry.Lines.Add(new GeneralAccountingEventLine { AccountId = bankId, IsCredit = false, AmountValue = 180m });

            journals.InsertItem(entry);

            var registers = (ISAPIJobRegisterService)_file.Application.CreateService<IJobRegisterService>(_file.CompanyFile);
            using (var ds = _file.CompanyFile.GetNewUnitOfWork(true))
            {
                var rows = registers.GetItemsByJob(ds, job.Id).ToList();
                Assert.Equal(300m, rows.Single(r => r.AccountId == incomeId).Income);
                Assert.Equal(120m, rows.Single(r => r.AccountId == expenseId).Expense);
            }
            var balances = _file.Application.CreateService<IJobBalanceService>(_file.CompanyFile).GetItemsByJobId(job.Id).ToList();
            // Both balances are expected as positive amounts, 300 on income and 120 on expense,
            // even though one line was a credit and the other a debit.
            Assert.Equal(300m, balances.Single(b => b.AccountId == incomeId).CurrentBalance);
            Assert.Equal(120m, balances.Single(b => b.AccountId == expenseId).CurrentBalance);
            var cache = _file.Application.CreateService<IJobCacheService>(_file.CompanyFile).GetItemByJobId(job.Id);
            // The job cache must hold the same two totals, compared together as a pair.
            Assert.Equal((300m, 120m), (cache.Income, cache.Expense));
        }

        [Fact]
        public void MovingABudgetedJob_ToAnotherHeader_TakesItsBudgetOffTheOldHeaderAndItsParent()
        {
            // Inserts one job and returns only its saved Id, which is all the hierarchy below
            // needs.
            int NewJob(string identifier, bool isHeader, int? parentJobId)
            {
                var job = Service.GetNewItem();
                job.Identifier = identifier;
                job.Name = "Move " + identifier;
                job.IsHeader = isHeader;
                job.ParentJobId = parentJobId;
                return Service.InsertItem(job).Id;
            }
            // The tree is MV-G over MV-P1 over MV-J, with MV-P2 standing alone. The move takes
            // MV-J from MV-P1 to MV-P2.
            var top = NewJob("MV-G", true, null);
            var oldHeader = NewJob("MV-P1", true, top);
            var newHeader = NewJob("MV-P2", true, null);
            var jobId = NewJob("MV-J", false, oldHeader);
            var budgets = _file.Application.CreateService<IJobBudgetService>(_file.CompanyFile);
            var budget = budgets.GetNewJobBudget(jobId, _file.Application.CreateService<IAccountService>(_file.CompanyFile)
                .GetAllItems().First(a => a.AccountType == AccountType.Income && a.IsPostable).Id);
            budget.Budget.Value = 1000m;
            budgets.InsertItem(budget);

            var moved = Service.GetItemById(jobId);
            moved.ParentJobId = newHeader;
            // Only the job's ParentJobId changes here, so the cached totals on all three headers
            // must follow from this one update.
            Service.UpdateItem(moved);

            // CachedTotalBudget is read through the ISAPIJob interface, hence the cast on each
            // re-read header.
            var cached = new[] { top, oldHeader, newHeader }.Select(id => ((VALNEVIK.Huxley.Services.API.Entities.ISAPIJob)Service.GetItemById(id)).CachedTotalBudget);
            // After the move, the 1000 budget must be gone from both former ancestors and counted
            // once on the new header.
            Assert.Equal(new[] { 0m, 0m, 1000m }, cached);
        }
    }
}
