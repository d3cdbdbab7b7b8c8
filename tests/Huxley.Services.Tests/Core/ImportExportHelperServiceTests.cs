using System.Linq;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Services.CompanyFile.ImportExport;
using VALNEVIK.Huxley.API.Services.Helpers.ImportExportService;
using VALNEVIK.Huxley.Services.Core.ImportExport;
using VALNEVIK.Huxley.ValidationFramework;
using Xunit;

namespace Huxley.Services.Tests.Core
{
    public class ImportExportHelperServiceTests : IClassFixture<TestCompanyFile>
    {
        private readonly TestCompanyFile _file;

        public ImportExportHelperServiceTests(TestCompanyFile file)
        {
            _file = file;
        }

        [Fact]
        public void Settings_NeedAnImportOrExportType_AndNoTypeMeansTheEmptyImport()
        {
            var service = _file.Application.CreateService<IImportExportHelperService>(_file.CompanyFile);
            var settings = service.GetNewImportExportSettings();

            settings.ImportExportOperation = ImportExportOperation.Export;
            settings.ImportExportType = ImportExportTypes.None;
            var exportCodes = service.Validate(settings, "ImportExportType").Select(r => r.Code).ToList();
            settings.ImportExportType = ImportExportTypes.Cards;

            Assert.Equal(new[] { ValidationCodes.IncorrectImportExportType }, exportCodes);
            Assert.Empty(service.Validate(settings, "ImportExportType"));
            Assert.True(EmptyImportService.Instance.IsEmptyService);
            Assert.Throws<HuxleyImportException>(() => EmptyImportService.Instance.GetFormats());
        }
    }
}
