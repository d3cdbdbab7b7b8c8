/*
 * Tests several simple entity services that read records by a key or name: account balances,
 * contact logs, category registers, report batches and custom list values. Seed writes entities
 * straight through the data context, and each test then reads them back through the service for
 * the fixture's file. In the contact log and custom list tests a record for another key is seeded
 * alongside, so the lookups must filter by their key.
 */
using System.Linq;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.DataAccessLayer;
using Xunit;

namespace Huxley.Services.Tests.Entities
{
    public class BalanceAndLogServiceTests : IClassFixture<TestCompanyFile>
    {
        private readonly TestCompanyFile _file;

        public BalanceAndLogServiceTests(TestCompanyFile file)
        {
            _file = file;
        }

        /// <summary>
        /// Creates the service for the requested interface, bound to the fixture's company file.
        /// </summary>
        private T Service<T>() where T : class
        {
            return _file.Application.CreateService<T>(_file.CompanyFile);
        }

        /// <summary>
        /// All records go into one unit of work with a single SubmitChanges, and the context is
        /// disposed afterwards.
        /// </summary>
        private void Seed(params EntityBase[] records)
        {
            using (var uow = (HuxleyDataContext)_file.CompanyFile.GetNewUnitOfWork())
            {
                uow.AddRange(records);
                uow.SubmitChanges();
            }
        }

        [Fact]
        public void AccountBalance_IsFoundByAccount()
        {
            Seed(new AccountBalance { AccountId = 901, CurrentBalance = 120.50m });

            var service = Service<IAccountBalanceService>();

            Assert.Equal(120.50m, service.GetItemByAccountId(901).CurrentBalance);
            // Asking for ids 901 and 902 gives one balance, because only 901 was seeded. The
            // missing id is left out rather than filled in.
            Assert.Single(service.GetItemsByAccountIds(new[] { 901, 902 }));
        }

        [Fact]
        public void ContactLogs_AreCountedAndListedByCard()
        {
            var service = Service<IContactLogService>();
            // GetNewItem(7) gives a log for card 7, as the count for card 7 below shows. It is
            // saved through Seed together with a log for card 8.
            var log = (ContactLog)service.GetNewItem(7);
            log.Notes = "Called about the overdue invoice";
            Seed(log, new ContactLog { CardId = 8, Notes = "Other card" });

            // The unit of work opened with true is passed to the ISAPI methods as their data
            // source.
            using (var ds = _file.CompanyFile.GetNewUnitOfWork(true))
            {
                var sapi = (VALNEVIK.Huxley.Services.API.EntityServices.ISAPIContactLogService)service;
                Assert.Equal(1, sapi.GetContactLogCountByCardId(ds, 7));
                Assert.Equal("Called about the overdue invoice", sapi.GetItemsByCardId(ds, 7).Single().Notes);
            }
        }

        [Fact]
        public void CategoryRegister_ReadsBack()
        {
            Seed(new CategoryRegister { CategoryId = 3, AccountId = 5, Year = 2026, Month = 6 });

            var registers = Service<ICategoryRegisterService>().GetAllItems();

            Assert.Contains(registers, r => r.CategoryId == 3 && r.Month == 6);
        }

        [Fact]
        public void ReportBatch_IsFoundByName_WithItsLines()
        {
            var service = Service<IReportBatchService>();
            var line = (ReportBatchLine)service.GetNewReportBatchLine();
            line.ReportName = "Balance Sheet";
            // The line is added to the batch's Lines before seeding, so it is saved with the batch
            // and read back through it.
            Seed(new ReportBatch { BatchName = "Month end", Lines = { line } });

            var batch = service.GetItemByBatchName("Month end");

            Assert.Equal("Balance Sheet", batch.Lines.Single().ReportName);
            // A batch name with no match returns null.
            Assert.Null(service.GetItemByBatchName("Year end"));
        }

        [Fact]
        public void CustomListValues_AreListedByTheirList()
        {
            var service = Service<ICustomListValueService>();
            // GetNewCustomListValue(4) gives a value for list 4, so the value seeded for list 9
            // must not appear in the result.
            var value = (CustomListValue)service.GetNewCustomListValue(4);
            value.Value = "North";
            Seed(value, new CustomListValue { CustomListId = 9, Value = "South" });

            Assert.Equal("North", service.GetValuesByList(4).Single().Value);
        }
    }
}
