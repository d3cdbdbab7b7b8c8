/*
 * Checks validation of the settings used to migrate a source file. The helper's default settings
 * have no source path and no target name, so validating them reports an empty source, a source not
 * found and an empty target name. Pointing the source at the fixture's existing file and giving a
 * name clears every result. Passing an object that is not a settings object throws TypeNotValid.
 */
using System.IO;
using System.Linq;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Services.Helpers.MigratorService;
using VALNEVIK.Huxley.ValidationFramework;
using Xunit;

namespace Huxley.Services.Tests.Core
{
    public class MigrateMyoFileServiceHelperTests : IClassFixture<TestCompanyFile>
    {
        private readonly TestCompanyFile _file;

        public MigrateMyoFileServiceHelperTests(TestCompanyFile file)
        {
            _file = file;
        }

        [Fact]
        public void MigrationSettings_NeedAnExistingSourceFileAndATargetName()
        {
            var helper = _file.Application.CreateService<IMigrateMyoFileServiceHelper>(null);
            var settings = helper.GetMigrateMyoFileSettings();

            // The codes are captured before the settings are changed, so both states can be
            // compared from the one settings object.
            var codes = helper.Validate(settings).Select(r => r.Code).ToList();
            settings.SourceMyoFilePath = _file.Path;
            settings.UpgradedFileName = "Acme";
            var afterFix = helper.Validate(settings).Select(r => r.Code).ToList();

            Assert.Contains(ValidationCodes.SourceMyoFileIsEmptyOrNull, codes);
            Assert.Contains(ValidationCodes.SourceMyoFileNotFound, codes);
            Assert.Contains(ValidationCodes.UpgradedFileNameIsEmptyOrNull, codes);
            Assert.Empty(afterFix);
            Assert.Equal(ExceptionCodes.TypeNotValid, Assert.Throws<HuxleyApplicationException>(() => helper.Validate("not settings")).Code);
        }
    }
}
