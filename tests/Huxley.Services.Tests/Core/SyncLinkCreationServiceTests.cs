/*
 * Tests the sync link service, which keeps links between online file guids, data file guids and
 * local file paths in a link file under a sync folder. The folder is named by an environment
 * variable. The test points that variable at a fresh temporary folder, adds a link, checks the
 * file out at a revision and queries it, then checks it in and removes it. The finally block
 * clears the variable and deletes the folder, so no link state carries over to other tests.
 */
using System;
using System.IO;
using Huxley.Sync.Client;
using VALNEVIK.Huxley.API.Services.Core;
using Xunit;

namespace Huxley.Services.Tests.Core
{
    public class SyncLinkCreationServiceTests : IClassFixture<TestCompanyFile>
    {
        private readonly TestCompanyFile _file;

        public SyncLinkCreationServiceTests(TestCompanyFile file)
        {
            _file = file;
        }

        [Fact]
        public void SyncLinks_AreKeptInTheSyncFolderAndCheckedOutAndIn()
        {
            // A new guid gives each run its own folder.
            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable(SyncFileOperations.SyncFolderVariable, folder);
            try
            {
                var service = _file.Application.CreateService<ISyncLinkCreationService>(_file.CompanyFile);
                var online = Guid.NewGuid();
                var data = Guid.NewGuid();

                service.AddSyncLinkEntry(online, data, @"C:\Files\Acme.hux");
                service.CheckOutOnlineFile(online, 7);

                // Path lookups ignore case: the link was added with one casing and is found with
                // another.
                Assert.True(service.IsSyncEnabled(@"c:\files\ACME.hux"));
                Assert.True(service.IsCompanyFileCheckedOut(@"C:\Files\Acme.hux"));
                // The revision given at check-out is returned for the online guid.
                Assert.Equal(7, service.GetOnlineCompanyFileCheckOutRevision(online));
                Assert.Equal(online, service.GetCompanyFileGuidForDataFileGuid(data));
                // The link entries are written to a file with this fixed name inside the sync
                // folder.
                Assert.True(File.Exists(Path.Combine(folder, "OnlineLinkFiles.mylnk")));
                service.CheckInOnlineFile(online);
                service.RemoveSyncLinkEntry(online, @"C:\Files\Acme.hux");
                Assert.False(service.IsFileExistInOnlineFileLink(online));
                // Once the link is removed, checking out the same online guid throws
                // ArgumentException.
                Assert.Throws<ArgumentException>(() => service.CheckOutOnlineFile(online, 8));
            }
            finally
            {
                Environment.SetEnvironmentVariable(SyncFileOperations.SyncFolderVariable, null);
                Directory.Delete(folder, true);
            }
        }
    }
}
