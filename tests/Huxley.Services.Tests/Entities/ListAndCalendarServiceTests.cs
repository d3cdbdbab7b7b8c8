/*
 * Checks lookups of the location, calendar day, referral source and role services against a
 * company file shared across the class. Seed adds records straight to the data context and submits
 * them in one unit of work, and the services then read them back as saved data. The referral
 * source lookup takes a unit of work itself. It is reached through a cast to the service's ISAPI
 * interface.
 */
using System;
using System.Linq;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.DataAccessLayer;
using VALNEVIK.Huxley.Services.API.EntityServices;
using Xunit;

namespace Huxley.Services.Tests.Entities
{
    public class ListAndCalendarServiceTests : IClassFixture<TestCompanyFile>
    {
        private readonly TestCompanyFile _file;

        public ListAndCalendarServiceTests(TestCompanyFile file)
        {
            _file = file;
        }

        private T Service<T>() where T : class
        {
            return _file.Application.CreateService<T>(_file.CompanyFile);
        }

        private void Seed(params EntityBase[] records)
        {
            // The unit of work is cast to HuxleyDataContext to reach AddRange.
            using (var uow = (HuxleyDataContext)_file.CompanyFile.GetNewUnitOfWork())
            {
                uow.AddRange(records);
                uow.SubmitChanges();
            }
        }

        [Fact]
        public void Locations_AreFoundByIdentifier_AndThePrimaryIsTheDefault()
        {
            using (var uow = (HuxleyDataContext)_file.CompanyFile.GetNewUnitOfWork())
            {
                // Every primary location already in the file is cleared first. This leaves the
                // warehouse seeded below as the only primary location, so GetDefaultLocationId can
                // only return it.
                uow.GetTable<Location>().Where(l => l.IsPrimary).ToList().ForEach(l => l.IsPrimary = false);
                uow.SubmitChanges();
            }
            var warehouse = new Location { Identifier = "WH1", Name = "Warehouse", IsPrimary = true, CanSell = false };
            Seed(warehouse, new Location { Identifier = "SHOP", Name = "Shop" });

            var service = Service<ILocationService>();

            Assert.Equal("Warehouse", service.GetLocationByIdentifier("WH1").Name);
            // RecordID is read after Seed, so it holds the value the save gave the warehouse.
            Assert.Equal(warehouse.RecordID, service.GetDefaultLocationId());
            // The warehouse was seeded with CanSell false, so it is expected not to count as a
            // sell location.
            Assert.False(service.IsSellLocation(warehouse.RecordID));
        }

        [Fact]
        public void CalendarDays_AreReadByDateAndMonth()
        {
            // The second day falls in the month before the first, so the month query below is
            // expected to return only the first.
            Seed(new CalendarDay { CalendarDate = new DateTime(2026, 12, 25), IsWorkingDay = false },
                 new CalendarDay { CalendarDate = new DateTime(2026, 11, 2), IsWorkingDay = true });

            var service = Service<ICalendarDayService>();

            Assert.False(service.GetCalendarDayByDate(new DateTime(2026, 12, 25)).IsWorkingDay);
            Assert.Single(service.GetCalendarDaysByMonth(new DateTime(2026, 12, 1)));
        }

        [Fact]
        public void ReferralSource_IsFoundByItsDescription()
        {
            Seed(new ReferralSource { Description = "Trade show" });

            var service = (ISAPIReferralSourceService)Service<IReferralSourceService>();
            using (var ds = _file.CompanyFile.GetNewUnitOfWork(true))
            {
                // The trailing space in the description is expected to be ignored by the match.
                Assert.NotNull(service.GetReferralSourceByDescription(ds, "Trade show "));
                Assert.Null(service.GetReferralSourceByDescription(ds, "Radio"));
            }
        }

        [Fact]
        public void CustomRole_IsCreated_WithNoUsersInIt()
        {
            var service = Service<IRoleService>();

            // A role created with no entitlements still gets its name and an id, and is expected
            // to start with no users.
            var role = service.CreateRole("Bookkeeper", Enumerable.Empty<IEntitlement>());

            Assert.Equal("Bookkeeper", role.Name);
            Assert.Empty(service.GetUsersInRole(role.Id));
        }
    }
}
