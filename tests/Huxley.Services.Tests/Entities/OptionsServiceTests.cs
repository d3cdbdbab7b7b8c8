/*
 * Checks that several small entity services read back records seeded straight into a company file
 * shared by the class fixture. Seed adds the records to the data context and submits them in a
 * single unit of work. Each test then queries the matching service by its key, such as item, job
 * and account, or description. Most tests also seed a record under another key to show that the
 * query leaves it out.
 */
using System;
using System.Linq;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.DataAccessLayer;
using Xunit;

namespace Huxley.Services.Tests.Entities
{
    public class OptionsServiceTests : IClassFixture<TestCompanyFile>
    {
        private readonly TestCompanyFile _file;

        public OptionsServiceTests(TestCompanyFile file)
        {
            _file = file;
        }

        private T Service<T>() where T : class
        {
            return _file.Application.CreateService<T>(_file.CompanyFile);
        }

        private void Seed(params EntityBase[] records)
        {
            using (var uow = (HuxleyDataContext)_file.CompanyFile.GetNewUnitOfWork())
            {
                uow.AddRange(records);
                uow.SubmitChanges();
            }
        }

        [Fact]
        public void BASLinkOptions_ComeFromTheCompanyFilesRecord()
        {
            var service = Service<IBASLinkOptionsService>();
            // Before any record is seeded, the service is expected to return options with a zero
            // GST instalment rather than nothing; only this test seeds such a record.
            Assert.Equal(0m, service.GetBASLinkOptions().GSTInstalmentAmount);

            Seed(new BaslinkOptions { GSTInstalmentAmount = 1500m, PAYGInstalmentRate = 4.5 });

            // Once the record is saved, the same call is expected to return its values.
            Assert.Equal(1500m, service.GetBASLinkOptions().GSTInstalmentAmount);
            Assert.Equal(4.5, service.GetBASLinkOptions().PAYGInstalmentRate);
        }

        [Fact]
        public void BusinessEventLifeTimeEvents_AreListedByBusinessEvent()
        {
            // Only the event of business event 12 should come back; the one for 13 is seeded to
            // show the filter.
            Seed(new BusinessEventLifeTimeEvent { BusinessEventId = 12, Type = "created", OccurredAt = new DateTime(2026, 3, 1) },
                 new BusinessEventLifeTimeEvent { BusinessEventId = 13, Type = "created", OccurredAt = new DateTime(2026, 3, 2) });

            var events = Service<IBusinessEventLifeTimeEventService>().GetByBusinessEventId(12).ToList();

            Assert.Equal("created", events.Single().Type);
        }

        [Fact]
        public void ItemRegisters_AreListedByItem()
        {
            Seed(new ItemRegister { ItemId = 21, Year = 2026, Month = 4 }, new ItemRegister { ItemId = 21, Year = 2026, Month = 2 });

            var registers = Service<IItemRegisterService>().GetItemRegisterByItemId(21).ToList();

            // The registers were seeded with month 4 before month 2, and the test expects them
            // back sorted as 2, 4 rather than in insertion order.
            Assert.Equal(new[] { 2, 4 }, registers.Select(r => ((ItemRegister)r).Month));
        }

        [Fact]
        public void JobBudgets_AreFoundByJobAndAccount()
        {
            var service = Service<IJobBudgetService>();
            // The new budget for job 5 and account 600 is given its value and then seeded together
            // with a second budget for job 6 on the same account.
            var budget = (JobBudget)service.GetNewJobBudget(5, 600);
            budget.Budget.Value = 2500m;
            Seed(budget, new JobBudget { JobId = 6, AccountId = 600 });

            // The cast to ISAPIJobBudget is needed to read Budget from the looked-up result.
            Assert.Equal(2500m, ((VALNEVIK.Huxley.Services.API.Entities.ISAPIJobBudget)service.GetJobBudgetByJobAndAccountId(5, 600)).Budget.Value);
            // Job 5 is expected to have exactly one budget, since the job 6 budget on the same
            // account is left out.
            Assert.Single(service.GetJobBudgetsByJobId(5));
        }

        [Fact]
        public void ShippingMethod_IsFoundByItsDescription()
        {
            Seed(new ShippingMethod { Description = "Courier" });

            var service = (VALNEVIK.Huxley.Services.API.EntityServices.ISAPIShippingMethodService)Service<IShippingMethodService>();
            using (var ds = _file.CompanyFile.GetNewUnitOfWork(true))
            {
                // Spaces on both sides of the description are expected to be ignored by the match.
                Assert.NotNull(service.GetShippingMethodByDescription(ds, " Courier "));
                Assert.Null(service.GetShippingMethodByDescription(ds, "Air"));
            }
        }

        [Fact]
        public void ItemActivity_IsFoundByItemAndYear_WithItsPeriodTotals()
        {
            var activity = new ItemActivity { ItemId = 31, YearIndex = 2026 };
            activity.AddToActivityAmount(0, 120m);
            // Amounts add up across periods: 120 at index 0 and -20 at index 12 give the total of
            // 100 asserted below.
            activity.AddToActivityAmount(12, -20m);
            activity.AddToActivityQuantity(0, 4m);
            Seed(activity);

            var found = (VALNEVIK.Huxley.Services.API.Entities.ISAPIItemActivity)Service<IItemActivityService>().GetItemActivityByYearIndexAndItemId(31, 2026);

            Assert.Equal(100m, found.TotalAmount);
            // The quantity added at index 0 is read back from PeriodQty at the same index.
            Assert.Equal(4m, found.PeriodQty[0]);
        }
    }
}
