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
        public void RegisterValues_AreStoredAndReadByKey_MissingKeysAreDropped()
        {
            var service = (PeriodicValueService<IItemRegister, ISAPIItemRegister, ItemRegisterKey>)
                _file.Application.CreateService<IItemRegisterService>(_file.CompanyFile);

            service.Update(new IItemRegister[] { new ItemRegister { ItemId = 4, Year = 2024, Month = 7 }, new ItemRegister { ItemId = 4, Year = 2024, Month = 8 } });
            var found = service.GetItems(new[] { new ItemRegisterKey(4, 2024, 8), new ItemRegisterKey(4, 2024, 9) }).ToList();

            Assert.Equal(8, Assert.Single(found).Month);
            Assert.Equal(7, service.GetItemByKey(new ItemRegisterKey(4, 2024, 7)).Month);
            Assert.Empty(service.GetItems(new ItemRegisterKey[0]));
            Assert.Throws<ArgumentNullException>(() => service.RetrieveStrategy = null);
        }
    }
}
