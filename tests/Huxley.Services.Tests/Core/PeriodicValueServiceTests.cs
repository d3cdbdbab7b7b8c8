/*
 * Tests the generic periodic value service through the item register service, whose entries are
 * keyed by item id, year and month. The test inserts an item, stores registers for two months,
 * then reads them back by key. A stored key returns its register, and a missing key returns a new
 * register flagged IsNew instead of being left out. An empty key list gives an empty result, and a
 * null retrieve strategy is rejected.
 */
using System;
using System.Linq;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.Core;
using Xunit;

namespace Huxley.Services.Tests.Core
{
    public class PeriodicValueServiceTests : IClassFixture<TestCompanyFile>
    {
        private readonly TestCompanyFile _file;

        public PeriodicValueServiceTests(TestCompanyFile file)
        {
            _file = file;
        }

        [Fact]
        public void RegisterValues_AreStoredAndReadByKey_AMissingKeyComesAsANewRegister()
        {
            var service = (PeriodicValueService<IItemRegister, ISAPIItemRegister, ItemRegisterKey>)
                _file.Application.CreateService<IItemRegisterService>(_file.CompanyFile);

            // A register is of an existing item.
            var items = _file.Application.CreateService<IItemService>(_file.CompanyFile);
            // A register must refer to an existing item, so one is inserted first and its id keys
            // every register below.
            var item = items.GetNewItem();
            item.ItemNumber = "REG-1";
            item.ItemName = "Registered";
            var id = items.InsertItem(item).Id;

            service.Update(new IItemRegister[] { new ItemRegister { ItemId = id, Year = 2024, Month = 7 }, new ItemRegister { ItemId = id, Year = 2024, Month = 8 } });
            var found = service.GetItems(new[] { new ItemRegisterKey(id, 2024, 8), new ItemRegisterKey(id, 2024, 9) }).ToList();

            // Keys for months 8 and 9 give one stored register (IsNew false) and one new one
            // (IsNew true). Ordering by month keeps the comparison independent of the order
            // GetItems returns.
            Assert.Equal(new[] { (8, false), (9, true) }, found.Select(r => (r.Month, r.IsNew)).OrderBy(r => r.Month));
            Assert.Equal(7, service.GetItemByKey(new ItemRegisterKey(id, 2024, 7)).Month);
            Assert.Empty(service.GetItems(new ItemRegisterKey[0]));
            // Setting the strategy to null throws ArgumentNullException.
            Assert.Throws<ArgumentNullException>(() => service.RetrieveStrategy = null);
        }
    }
}
