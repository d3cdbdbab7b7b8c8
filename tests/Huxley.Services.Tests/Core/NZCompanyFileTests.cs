using System;
using System.IO;
using System.Linq;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.Services.CompanyFile;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using Xunit;

namespace Huxley.Services.Tests.Core
{
    public class NZCompanyFileTests
    {
        [Fact]
        public void CreateDatabase_ForNewZealand_WritesTheNZChartAndGstCodes()
        {
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".hux");
            var app = new Application();
            var settings = TestCompanyFile.NewSettings(path);
            settings.Country = ComplianceRegion.NewZealand;
            settings.AccountsListType = (int)AccountsListType.FullNz;
            settings.LastFinancialMonth = 3;
            try
            {
                app.CreateService<ICompanyFileService>(null).CreateDatabase(settings);
                using (var cf = app.GetCompanyFileWithFileKeyData(new Connection(path)))
                {
                    Assert.Equal(ComplianceRegion.NewZealand, cf.ProductProfile.ComplianceRegion);
                    var accounts = app.CreateService<IAccountService>(cf);
                    Assert.Equal("PAYE Payable", accounts.GetAccountByIdentifier("2-1400").AccountName);
                    var taxCodes = app.CreateService<ITaxCodeService>(cf);
                    var gst = taxCodes.GetTaxCodeByCode("GST");
                    Assert.Equal(15.0, gst.Rate);
                    Assert.Equal(accounts.GetAccountByIdentifier("2-3100").Id, gst.CollectedAccountId);
                    var imports = taxCodes.GetTaxCodeByCode("GOI");
                    Assert.Equal(accounts.GetAccountByIdentifier("2-3200").Id, imports.PaidAccountId);
                }
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
