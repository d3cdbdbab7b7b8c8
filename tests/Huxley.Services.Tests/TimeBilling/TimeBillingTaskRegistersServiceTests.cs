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
            var service = (ISAPITimeBillingTaskRegistersService)_file.Application.CreateService<ITimeBillingTaskRegistersService>(_file.CompanyFile);
            using (var uow = _file.CompanyFile.GetNewUnitOfWork())
            {
                var history = service.GetItemByKey(uow, new TimeBillingTaskRegistersKey(2027, 14));
                Assert.True(history.IsNew);
                Assert.Equal(12, history.Registers.Count());
                history.Registers.ElementAt(2).Units += 7.5m;
                history.Registers.ElementAt(2).Sales += 900m;
                service.InsertItem(uow, history);
                uow.SubmitChanges();
            }

            var saved = service.GetRegistersByTimeBillingTask(14).Single();
            Assert.Equal(7.5m, saved.Registers.ElementAt(2).Units);
            Assert.Equal(900m, saved.Registers.Sum(r => r.Sales));
            Assert.Empty(service.GetRegistersByTimeBillingTaskandYear(14, 2025, 2026));

            service.DeleteRegistersByTimeBillingTask(14);
            Assert.Empty(service.GetRegistersByTimeBillingTask(14));
        }
    }
}
