using System;
using System.Linq;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Core;
using Xunit;

namespace Huxley.Services.Tests.Core
{
    public class SettingsServicesTests : IClassFixture<TestCompanyFile>
    {
        private readonly TestCompanyFile _file;

        public SettingsServicesTests(TestCompanyFile file)
        {
            _file = file;
        }

        private T Service<T>() where T : class
        {
            return _file.Application.CreateService<T>(_file.CompanyFile);
        }

        [Fact]
        public void AccountingProperties_UpdateThenRead_GivesTheFinancialYear()
        {
            var service = Service<IAccountingPropertiesService>();

            service.UpdateAccountingProperties(new DateTime(2023, 7, 1), 6, 2024, null);
            var properties = service.GetAccountingProperties();

            Assert.Equal(2024, properties.CurrentFiscalYear);
            Assert.Equal(new DateTime(2023, 7, 1), properties.StartOfFinancialYear);
            Assert.Equal(6, _file.CompanyFile.AccountingProperties.LastFiscalMonth);
        }

        [Fact]
        public void SelectedItemStore_KeepsIdsByNameUntilDeleted()
        {
            var service = Service<ISelectedItemStoreService>();

            Assert.False(service.InsertSelectedItemId("picked", new int[0]));
            Assert.True(service.InsertSelectedItemId("picked", new[] { 5, 3 }));
            Assert.Equal(new[] { 5, 3 }, service.GetSelectedItemIdByKey("picked"));
            Assert.True(service.DeleteSelectedItemIdByKey("picked"));
            Assert.Empty(service.GetSelectedItemIdByKey("picked"));
            Assert.False(service.DeleteSelectedItemIdByKey("picked"));
        }

        [Fact]
        public void CompanyProperties_TypedValuesAreSavedChangedAndReadBack()
        {
            var service = Service<ICompanyPropertyService>();

            Assert.Null(service.GetNewCompanyPropertyBool("", true));
            service.InsertProperties(new ICompanyProperty[] { service.GetNewCompanyPropertyBool("StpPhase2", false), service.GetNewCompanyPropertyInt("Count", 4) });
            var stp = (ICompanyPropertyBool)service.GetProperty(VALNEVIK.Huxley.API.Enums.KnownCompanyProperty.StpPhase2);
            stp.Value = true;
            service.UpdateProperty(stp);

            Assert.True(((ICompanyPropertyBool)service.GetPropertyByName("StpPhase2")).Value);
            Assert.Equal(4, ((ICompanyPropertyInt)service.GetAllProperties().Single(p => p.Name == "Count")).Value);
        }
    }
}
