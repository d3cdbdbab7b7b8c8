/*
 * Checks a New Zealand company file in three ways. Creating it must write the NZ chart of accounts
 * and GST tax codes, adding reference data a second time must leave a single GOI code, and GST
 * return options must be stored and read back. Most tests use the shared fixture, but the
 * reference-data test builds its own file so the extra pass cannot affect the shared fixture.
 */
using System;
using AR.Common.Database;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Services.CompanyFile;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.Services.API.Configuration;
using Xunit;

namespace Huxley.Services.Tests.Core
{
    public class NZCompanyFileTests : IClassFixture<TestNZCompanyFile>
    {
        private readonly TestNZCompanyFile _file;

        public NZCompanyFileTests(TestNZCompanyFile file)
        {
            _file = file;
        }

        [Fact]
        public void CreateDatabase_ForNewZealand_WritesTheNZChartAndGstCodes()
        {
            Assert.Equal(ComplianceRegion.NewZealand, _file.CompanyFile.ProductProfile.ComplianceRegion);
            var accounts = _file.Service<IAccountService>();
            Assert.Equal("PAYE Payable", accounts.GetAccountByIdentifier("2-1400").AccountName);
            var taxCodes = _file.Service<ITaxCodeService>();
            var gst = taxCodes.GetTaxCodeByCode("GST");
            Assert.Equal(15.0, gst.Rate);
            Assert.Equal(accounts.GetAccountByIdentifier("2-3100").Id, gst.CollectedAccountId);
            Assert.Equal(accounts.GetAccountByIdentifier("2-3200").Id, taxCodes.GetTaxCodeByCode("GOI").PaidAccountId);
        }

        [Fact]
        public void AddReferenceData_ForALocalNZFile_AddsNoSecondImportTaxCode()
        {
            using (var file = new TestNZCompanyFile())
            {
                // The service is created without a company file. The reference data is added
                // directly against the new file's path and connection.
                var service = (ISAPICompanyFileService)file.Application.CreateService<ICompanyFileService>(null);
                service.AddReferenceData(TestNZCompanyFile.NewNZSettings(file.Path), new Connection(file.Path), new RunOnce(), TimeSpan.FromSeconds(30));

                // The file already has a GOI code from its creation, so Single fails if the extra
                // pass inserted another.
                Assert.Single(file.Service<ITaxCodeService>().GetAllItems(), t => t.Code == "GOI");
            }
        }

        /// <summary>
        /// Runs the database action once, with no retry, so any failure comes straight out of the
        /// call.
        /// </summary>
        private sealed class RunOnce : IRetryDbAction
        {
            public T Execute<T>(Func<T> action)
            {
                return action();
            }
        }

        [Fact]
        public void NZGSTReturnOptions_AreSavedAndReadBack()
        {
            var service = _file.Service<INZGSTReturnOptionsService>();
            var options = service.GetNewNZGSTReturnOptions();
            options.LastReportingDate = new DateTime(2026, 9, 30);
            service.SetNZGSTReturnOptions(options);

            Assert.Equal(new DateTime(2026, 9, 30), service.GetNZGSTReturnOptions().LastReportingDate);
        }
    }
}
