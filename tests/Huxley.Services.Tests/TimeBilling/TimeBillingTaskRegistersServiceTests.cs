/*
 * Checks the yearly activity history registers through the ISAPI registers service. The cast gives
 * access to the methods that take a unit of work. A history read by year and activity id comes
 * back new with twelve monthly registers. One month is filled and inserted in the same unit of
 * work. The history is then read by activity, filtered by a span of years, and removed with the
 * activity's registers.
 */
using System.Linq;
using VALNEVIK.Huxley.API.Services.TimeBilling;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.API.TimeBilling;
using Xunit;

namespace Huxley.Services.Tests.TimeBilling
{
    public class TimeBillingTaskRegistersServiceTests : IClassFixture<TestCompanyFile>
    {
        private readonly TestCompanyFile _file;

        public TimeBillingTaskRegistersServiceTests(TestCompanyFile file)
        {
            _file = file;
        }

        [Fact]
        public void AnActivityHistory_KeepsTwelveMonths_AndGoesWithTheActivity()
        {
            var activities = _file.Application.CreateService<IActivityService>(_file.CompanyFile);
            var activity = activities.GetNewItem();
            activity.Identifier = "REGS01";
            var activityId = activities.InsertItem(activity).Id;
            var service = (ISAPITimeBillingTaskRegistersService)_file.Application.CreateService<ITimeBillingTaskRegistersService>(_file.CompanyFile);
            using (var uow = _file.CompanyFile.GetNewUnitOfWork())
            {
                // A key for a year with no saved history still returns an object, marked IsNew and
                // holding its months ready to fill.
                var history = service.GetItemByKey(uow, new TimeBillingTaskRegistersKey(2027, activityId));
                Assert.True(history.IsNew);
                Assert.Equal(12, history.Registers.Count());
                // ElementAt(2) is the third register. Units of 7.5 and sales of 900 go only there,
                // so the sum over all twelve is also 900.
                history.Registers.ElementAt(2).Units += 7.5m;
                history.Registers.ElementAt(2).Sales += 900m;
                service.InsertItem(uow, history);
                // The insert is committed by SubmitChanges on the same unit of work that the
                // history was read through.
                uow.SubmitChanges();
            }

            var saved = service.GetRegistersByTimeBillingTask(activityId).Single();
            Assert.Equal(7.5m, saved.Registers.ElementAt(2).Units);
            Assert.Equal(900m, saved.Registers.Sum(r => r.Sales));
            // Only year 2027 was saved, so asking for 2025 to 2026 finds nothing.
            Assert.Empty(service.GetRegistersByTimeBillingTaskandYear(activityId, 2025, 2026));

            service.DeleteRegistersByTimeBillingTask(activityId);
            Assert.Empty(service.GetRegistersByTimeBillingTask(activityId));
        }
    }
}
