// Stand-in for the cloud company-file service and its SDK client. The service cannot be had; this keeps the cloud
// files it is asked to make in process memory: a file needs a company name and a serial number, gets an id and a
// data id at once, and can be upgraded only to a newer application version by a named user.
using System;
using System.Collections.Concurrent;
using VALNEVIK.Huxley.Collaboration.Interfaces.DataContracts;

namespace VALNEVIK.Huxley.Collaboration.Interfaces
{
    public class CloudFileClientService : ICloudFileClientService
    {
        private static readonly ConcurrentDictionary<Guid, CloudFile> Files = new ConcurrentDictionary<Guid, CloudFile>();

        public Guid BeginCreateCompanyFile(NewCloudCompanyFileSettings settings, Version applicationVersion, int schemaVersion, string applicationLicenceXml)
        {
            if (settings == null || string.IsNullOrWhiteSpace(settings.CompanyName) || string.IsNullOrWhiteSpace(settings.SerialNumber))
            {
                throw new ArgumentException("A cloud company file needs a company name and a serial number.", nameof(settings));
            }
            var id = Guid.NewGuid();
            Files[id] = new CloudFile(Guid.NewGuid(), settings.CloudFileDisplayName ?? settings.CompanyName, applicationVersion);
            return id;
        }

        public bool CheckCompanyFileCreated(Guid companyFileId, out Guid? companyFileDataId)
        {
            companyFileDataId = Files.TryGetValue(companyFileId, out var file) ? file.DataId : (Guid?)null;
            return companyFileDataId.HasValue;
        }

        public void BeginUpgradeCompanyFile(Guid companyFileId, string userName, string userPassword, Version applicationVersion, string applicationLicenceXml)
        {
            if (!Files.TryGetValue(companyFileId, out var file))
            {
                throw new InvalidOperationException("The cloud file service has no company file " + companyFileId + ".");
            }
            if (string.IsNullOrWhiteSpace(userName))
            {
                throw new UnauthorizedAccessException("The cloud file service needs a user to upgrade a company file.");
            }
            if (applicationVersion == null || applicationVersion <= file.Version)
            {
                throw new InvalidOperationException("The company file is already at version " + file.Version + ".");
            }
            file.Version = applicationVersion;
        }

        public static Version GetVersion(Guid companyFileId)
        {
            return Files.TryGetValue(companyFileId, out var file) ? file.Version : null;
        }

        private sealed class CloudFile
        {
            public CloudFile(Guid dataId, string name, Version version)
            {
                DataId = dataId;
                Name = name;
                Version = version;
            }

            public Guid DataId { get; }

            public string Name { get; }

            public Version Version { get; set; }
        }
    }
}
