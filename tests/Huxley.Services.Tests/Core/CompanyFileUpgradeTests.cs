/*
 * Each test gets a fresh Application and its own temporary folder, and Dispose deletes the folder,
 * so no test sees another test's files. OlderFile copies the template company file and rewrites it
 * with raw SQLite SQL, so it looks like an older version before the service touches it. Results
 * are checked in three ways: by reading the version back by path, by looking for the kept copy
 * beside the file, and by opening the upgraded file and logging in.
 */
using System;
using System.IO;
using Microsoft.Data.Sqlite;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Services.CompanyFile;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.API.Services.Helpers.NewCompanyFileService;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.DataAccessLayer;
using Xunit;

namespace Huxley.Services.Tests.Core
{
    /// <summary>
    /// The company file service's jobs on files outside an open company file: existence, temporary files, upgrades
    /// of files made by an older version, and the rules of a company file's database settings.
    /// </summary>
    public sealed class CompanyFileUpgradeTests : IDisposable
    {
        /// <summary>
        /// A private Application rather than the fixture's, because these tests open and upgrade
        /// files of their own.
        /// </summary>
        private readonly Application _application = new Application();

        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own uniquely named
        /// folder under the temp path.
        /// </summary>
        private readonly string _folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;

        private ICompanyFileService Service => _application.CreateService<ICompanyFileService>(null);

        public void Dispose()
        {
            // A recursive delete removes the copied file, the kept older copy and anything an
            // upgrade left behind.
            Directory.Delete(_folder, true);
        }

        /// <summary>
        /// A copy of a new company file, changed by the SQL as a file of an older version would be.
        /// </summary>
        private string OlderFile(string sql)
        {
            var path = Path.Combine(_folder, "Old.hux");
            TestCompanyFile.CopyTemplate(path);
            // Pooling is off, so disposing the connection really closes it and releases the file
            // before the service opens it.
            using (var connection = new SqliteConnection("Data Source=" + path + ";Pooling=False"))
            {
                connection.Open();
                using (var command = connection.CreateCommand())
                {
                    // Every older file gets version 0.9 in its Licence row, and the caller's SQL
                    // runs after that in the same batch.
                    command.CommandText = "UPDATE Licence SET VersionMajor = 0, VersionMinor = 9; " + sql;
                    command.ExecuteNonQuery();
                }
            }
            return path;
        }

        [Fact]
        public void DatabaseExists_OnlyForALocalFileThatIsThere()
        {
            var path = OlderFile(string.Empty);
            // Only a local setting whose path names an existing file counts; with a cloud location
            // the result is false even though the same file exists.
            Assert.True(Service.DatabaseExists(TestCompanyFile.NewSettings(path)));
            Assert.False(Service.DatabaseExists(TestCompanyFile.NewSettings(path + ".new")));
            var cloud = TestCompanyFile.NewSettings(path);
            cloud.FileLocation = CompanyFileLocation.CloudBasedOnly;
            Assert.False(Service.DatabaseExists(cloud));
        }

        [Fact]
        public void CreateTempDatabaseLocal_GivesACompanyFileForTheCallbackOnly()
        {
            string temp = null;
            // The temporary file exists only while the callback runs; afterwards it is gone, and
            // asking about it throws FileNotFoundException.
            Service.CreateTempDatabaseLocal(path =>
            {
                temp = path;
                Assert.True(File.Exists(path));
                Assert.False(Service.IsSQLCE4UpdateRequired(path));
            });
            Assert.False(File.Exists(temp));
            Assert.Throws<FileNotFoundException>(() => Service.IsSQLCE4UpdateRequired(temp));
        }

        [Fact]
        public void UpgradeDatabase_AddsTheMissingSchema_WritesTheApplicationsVersion_AndKeepsTheOldFileBeside()
        {
            // The SQL drops a table and a Licence column and zeroes the schema major version, so
            // the upgrade has schema to add back.
            var path = OlderFile("DROP TABLE Tag; ALTER TABLE Licence DROP COLUMN UserActivatedReadOnly; UPDATE DbVersionInfo SET SchemaMajorVersion = 0;");

            Service.UpgradeDatabase(path, TestCompanyFile.Administrator, string.Empty, false);

            // The pre-upgrade file is kept beside the upgraded one, named from the 0.9 version
            // OlderFile wrote, and still reports schema 0.
            Assert.True(File.Exists(Path.Combine(_folder, "Old (Old v0.9).hux")));
            Assert.Equal(0, Service.GetCompanyFileVersion(Path.Combine(_folder, "Old (Old v0.9).hux")).SchemaMajorVersion);
            var version = Service.GetCompanyFileVersion(path);
            Assert.Equal(DatabaseSchemaVersion.Current, version.SchemaMajorVersion);
            // The upgraded file carries the current schema version and the running application's
            // major and minor version.
            Assert.Equal((_application.Version.Major, _application.Version.Minor), (version.VersionMajor, version.VersionMinor));
            // Opening the file and logging in shows that the dropped table and column are back:
            // the tag lookup returns null without error and the read-only status reads None.
            using (var file = _application.GetCompanyFileWithFileKeyData(new Connection(path)))
            {
                _application.CreateService<ILoginService>(file).Login(TestCompanyFile.Administrator, string.Empty);
                Assert.Null(_application.CreateService<ITagService>(file).GetTagByName("Wholesale"));
                Assert.Equal(VALNEVIK.Huxley.API.Security.Licensing.ReadOnlyStatus.None, _application.CreateService<ILicenceService>(file).GetCompanyFileLicence().ReadOnlyStatus);
            }
        }

        [Fact]
        public void UpgradeDatabase_WithTheWrongPassword_IsRefused_AndTheFileStays()
        {
            var path = OlderFile("UPDATE DbVersionInfo SET SchemaMajorVersion = 0;");
            // The wrong password throws BadAccountCredentials, and the schema version is still 0
            // afterwards, so the file was not changed.
            var e = Assert.Throws<HuxleySecurityException>(() => Service.UpgradeDatabase(path, TestCompanyFile.Administrator, "wrong", false));
            Assert.Equal(ExceptionCodes.BadAccountCredentials, e.Code);
            Assert.Equal(0, Service.GetCompanyFileVersion(path).SchemaMajorVersion);
        }

        [Fact]
        public void UpgradeDatabase_OfAFileUsingAFeatureTheApplicationLacks_IsRefused()
        {
            // Only the feature set mask is changed. The upgrade throws FeatureMismatchException,
            // and the folder still holds just the one file, so no copy was kept.
            var path = OlderFile("UPDATE DbVersionInfo SET FeatureSetMask = 4;");
            Assert.Throws<FeatureMismatchException>(() => Service.UpgradeDatabase(path, TestCompanyFile.Administrator, string.Empty, false));
            Assert.Single(Directory.GetFiles(_folder));
        }

        [Fact]
        public void CompanyFileSettings_AReservedDatabaseNameIsRefused()
        {
            var settings = TestCompanyFile.NewSettings(Path.Combine(_folder, "New.hux"));
            // With a server, an instance and an ordinary database name, validation returns no
            // results.
            settings.ServerName = "Server";
            settings.InstanceName = "Instance";
            settings.DatabaseName = "Company";
            Assert.Empty(Service.Validate(settings));

            // TempDB is refused with NewCompanyFileNameReserved when only the DatabaseName
            // property is validated.
            settings.DatabaseName = "TempDB";
            Assert.Contains(Service.Validate(settings, "DatabaseName"), r => r.Code == VALNEVIK.Huxley.ValidationFramework.ValidationCodes.NewCompanyFileNameReserved);
            // Rules can be listed by type: the settings type has a DatabaseName rule, while an
            // unrelated type has none.
            Assert.Contains(Service.GetValidationRules(typeof(NewCompanyFileSettings)), r => r.PropertyName == "DatabaseName");
            Assert.Empty(Service.GetValidationRules(typeof(string)));
        }
    }
}
