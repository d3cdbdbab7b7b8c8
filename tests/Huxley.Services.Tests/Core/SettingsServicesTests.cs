/*
 * Tests the settings-style services of a company file: accounting properties, the named
 * selected-item store, typed company and user properties, user and company preferences, company
 * settings, and the per-operation cache. Each test resolves a fresh service through the generic
 * Service helper and mostly writes values, then reads them back. Two tests swap in
 * RecordingAuthorizationManager to list which service methods ask for authorisation. The fixture
 * is shared, so values such as the fiscal year set by one test stay visible to the others.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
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

            // The arguments are the start of the financial year, last fiscal month 6 and current
            // fiscal year 2024, with the last argument left null. The month is checked on the
            // company file's own AccountingProperties rather than on the service result.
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

            // An empty id list is not stored and gives false. A non-empty list is stored under the
            // name and read back in the order given, 5 then 3.
            Assert.False(service.InsertSelectedItemId("picked", new int[0]));
            Assert.True(service.InsertSelectedItemId("picked", new[] { 5, 3 }));
            Assert.Equal(new[] { 5, 3 }, service.GetSelectedItemIdByKey("picked"));
            // Deleting returns true once. After that the key reads as an empty list, and a second
            // delete gives false.
            Assert.True(service.DeleteSelectedItemIdByKey("picked"));
            Assert.Empty(service.GetSelectedItemIdByKey("picked"));
            Assert.False(service.DeleteSelectedItemIdByKey("picked"));
        }

        [Fact]
        public void SelectedItemStore_ChecksRightsForInsertSelectedItemId()
        {
            var service = Service<ISelectedItemStoreService>();
            var checkedMethods = new List<string>();
            ((VALNEVIK.Huxley.Services.Core.Service)service).AuthorizationManager = new RecordingAuthorizationManager(checkedMethods);

            service.InsertSelectedItemId("rights", new[] { 7 });

            // Exactly one check is expected, named after the called method.
            Assert.Equal(new[] { "InsertSelectedItemId" }, checkedMethods);
        }

        [Fact]
        public void SelectedItemStore_ChecksRightsForGetSelectedItemIdByKey()
        {
            var service = Service<ISelectedItemStoreService>();
            var checkedMethods = new List<string>();
            ((VALNEVIK.Huxley.Services.Core.Service)service).AuthorizationManager = new RecordingAuthorizationManager(checkedMethods);

            service.GetSelectedItemIdByKey("rights");

            Assert.Equal(new[] { "GetSelectedItemIdByKey" }, checkedMethods);
        }

        /// <summary>
        /// Authorize never refuses. It appends the method's name to the list shared with the test,
        /// so the test sees each authorisation request in order.
        /// </summary>
        private class RecordingAuthorizationManager : VALNEVIK.Huxley.API.Security.Authorisation.IAuthorizationManager
        {
            private readonly List<string> _methods;

            public RecordingAuthorizationManager(List<string> methods)
            {
                _methods = methods;
            }

            public void Authorize(MethodBase method)
            {
                _methods.Add(method.Name);
            }
        }

        [Fact]
        public void CompanyProperties_TypedValuesAreSavedChangedAndReadBack()
        {
            var service = Service<ICompanyPropertyService>();

            Assert.Null(service.GetNewCompanyPropertyBool("", true));
            service.InsertProperties(new ICompanyProperty[] { service.GetNewCompanyPropertyBool("StpPhase2", false), service.GetNewCompanyPropertyInt("Count", 4) });
            // The known-property value StpPhase2 reaches the record saved under the name
            // "StpPhase2". It is set to true and updated, and the lookup by name must then see the
            // new value.
            var stp = (ICompanyPropertyBool)service.GetProperty(VALNEVIK.Huxley.API.Enums.KnownCompanyProperty.StpPhase2);
            stp.Value = true;
            service.UpdateProperty(stp);

            Assert.True(((ICompanyPropertyBool)service.GetPropertyByName("StpPhase2")).Value);
            // The int property keeps both its type and its value of 4 when read through
            // GetAllProperties.
            Assert.Equal(4, ((ICompanyPropertyInt)service.GetAllProperties().Single(p => p.Name == "Count")).Value);
        }
    

        [Fact]
        public void UserPreferences_NewUserGetsDefaults_SavedValuesAreKept()
        {
            var service = Service<IUserPreferencesService>();

            var userId = Service<VALNEVIK.Huxley.API.Services.Entities.IUserService>().GetUser(TestCompanyFile.Administrator).Id;
            // A user with no saved preferences reads defaults, with ShowCurrencySymbols and
            // PromptForDataBackupOnClose both true.
            var preferences = service.GetPreferences(userId);
            Assert.True(preferences.ShowCurrencySymbols);
            Assert.True(preferences.PromptForDataBackupOnClose);
            preferences.ShowCurrencySymbols = false;
            service.SetPreferences(preferences);
            // Each save starts from a fresh read, so the second save must keep the first change.
            // Both ShowCurrencySymbols and UseEasyFill are expected to be false afterwards.
            var saved = service.GetPreferences(userId);
            saved.UseEasyFill = false;
            service.SetPreferences(saved);

            var read = service.GetPreferences(userId);
            Assert.False(read.ShowCurrencySymbols);
            Assert.False(read.UseEasyFill);
            // User 8 has saved nothing and still reads the default UseEasyFill true, which shows
            // that preferences are kept per user.
            Assert.True(service.GetPreferences(8).UseEasyFill);
        }

        [Fact]
        public void UserProperties_AreKeptPerUserWithTheirType()
        {
            var service = Service<IUserPropertyService>();

            // The same name, Columns, is stored as an int for user 1 and as a string for user 2.
            // Each lookup is by user and name, and user 3, which has none, gets null.
            service.InsertProperties(new IUserProperty[] { service.GetNewUserPropertyInt("Columns", 1, 5), service.GetNewUserPropertyString("Columns", 2, "wide") });
            var columns = (IUserPropertyInt)service.GetPropertyByUserAndName(1, "Columns");
            columns.Value = 6;
            service.UpdateProperty(columns);

            Assert.Equal(6, ((IUserPropertyInt)service.GetPropertyByUserAndName(1, "Columns")).Value);
            Assert.Equal("wide", ((IUserPropertyString)service.GetAllProperties(2).Single()).Value);
            Assert.Null(service.GetPropertyByUserAndName(3, "Columns"));
        }

        [Fact]
        public void CompanyPreferencesAndSettings_AreSavedAndReadBack()
        {
            var preferencesService = Service<ICompanyPreferencesService>();
            var settingsService = Service<ICompanySettingsService>();

            var preferences = (VALNEVIK.Huxley.BusinessLayer.Entities.CompanyPreferences)preferencesService.GetPreferences();
            preferences.LockPeriods = true;
            preferencesService.SetPreferences(preferences);
            // Settings are cast to the concrete CompanySettings. The two saves each start from a
            // fresh read, and both the customer and the supplier defaults must survive.
            var settings = (VALNEVIK.Huxley.BusinessLayer.Entities.CompanySettings)settingsService.GetSettings();
            settings.DefaultCustomerAccountRecordId = 12;
            settingsService.SetSettings(settings);
            settings = (VALNEVIK.Huxley.BusinessLayer.Entities.CompanySettings)settingsService.GetSettings();
            settings.DefaultSupplierAccountRecordId = 13;
            settingsService.SetSettings(settings);

            Assert.True(preferencesService.GetPreferences().LockPeriods);
            var read = (VALNEVIK.Huxley.BusinessLayer.Entities.CompanySettings)settingsService.GetSettings();
            Assert.Equal(12, read.DefaultCustomerAccountRecordId);
            Assert.Equal(13, read.DefaultSupplierAccountRecordId);
        }
    

        [Fact]
        public void OperationContext_ServesAccountingPropertiesReadOnceUntilItEnds()
        {
            var service = Service<IAccountingPropertiesService>();
            service.UpdateAccountingProperties(new DateTime(2023, 7, 1), 6, 2024, null);

            // Inside the operation context the first read is cached, so the update to 2025 is not
            // seen and 2024 comes back again. Once the context is disposed, a read reaches the
            // stored value, 2025.
            using (new VALNEVIK.Huxley.Services.Core.OperationsCache.ServiceOperationContext("read"))
            {
                Assert.Equal(2024, service.GetAccountingProperties().CurrentFiscalYear);
                service.UpdateAccountingProperties(new DateTime(2023, 7, 1), 6, 2025, null);
                Assert.Equal(2024, service.GetAccountingProperties().CurrentFiscalYear);
            }

            Assert.Equal(2025, service.GetAccountingProperties().CurrentFiscalYear);
        }
    }
}
