/*
 * Checks the cloud company file service on the shared TestCompanyFile fixture. A cloud-only
 * creation fills OnlineCompanyFileId and CreatedFilePath in the settings it was given and reports
 * progress ending at 100. A local-only request is refused. An upgrade must raise the major
 * version. The created file's version is read through CloudFileClientService, so CreateDatabase
 * has to run before GetVersion and before the upgrade assertions.
 */
using System;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.API.Services.Helpers.NewCompanyFileService;
using VALNEVIK.Huxley.Collaboration.Interfaces;
using Xunit;

namespace Huxley.Services.Tests.Core
{
    public class CloudCompanyFileServiceTests : IClassFixture<TestCompanyFile>
    {
        private readonly TestCompanyFile _file;

        public CloudCompanyFileServiceTests(TestCompanyFile file)
        {
            _file = file;
        }

        [Fact]
        public void CloudFile_IsCreatedThroughTheCloudServiceAndUpgradedOnlyForward()
        {
            // Created with a null company file, because CreateDatabase and UpgradeDatabase here
            // take only settings or a file id.
            var service = _file.Application.CreateService<ICloudCompanyFileService>(null);
            var progress = new List<int>();
            // Every PercentComplete event is recorded, so the last reported value can be checked
            // once creation returns.
            service.PercentComplete += (sender, e) => progress.Add(e.PercentComplete);
            var settings = new NewCompanyFileSettings { FileLocation = CompanyFileLocation.CloudOnly, CompanyName = "Acme", SerialNumber = "123", Country = ComplianceRegion.AU };

            service.CreateDatabase(settings, null);
            // CreateDatabase writes the new file's online id back into the same settings object,
            // and the expected file name is derived from that id.
            var id = settings.OnlineCompanyFileId.Value;

            Assert.Equal(CompanyFileConstants.GetOnlineCompanyFileName(id), settings.CreatedFilePath);
            Assert.Equal(100, progress[progress.Count - 1]);
            Assert.Throws<ArgumentException>(() => service.CreateDatabase(new NewCompanyFileSettings { FileLocation = CompanyFileLocation.LocalOnly }, null));
            var version = CloudFileClientService.GetVersion(id);
            // Upgrading to the version the file already has throws. A request for one major
            // version higher with minor 0 goes through, and reading the version back shows the new
            // major.
            Assert.Throws<InvalidOperationException>(() => service.UpgradeDatabase(id, "Administrator", "", version.Major, version.Minor));
            service.UpgradeDatabase(id, "Administrator", "", version.Major + 1, 0);
            Assert.Equal(version.Major + 1, CloudFileClientService.GetVersion(id).Major);
        }
    }
}
