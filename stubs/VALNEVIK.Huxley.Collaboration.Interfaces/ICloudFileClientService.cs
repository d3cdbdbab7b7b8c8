// Stand-in for the cloud collaboration SDK: the client of the cloud company-file service.
using System;
using VALNEVIK.Huxley.Collaboration.Interfaces.DataContracts;

namespace VALNEVIK.Huxley.Collaboration.Interfaces
{
    public interface ICloudFileClientService
    {
        Guid BeginCreateCompanyFile(NewCloudCompanyFileSettings settings, Version applicationVersion, int schemaVersion, string applicationLicenceXml);

        bool CheckCompanyFileCreated(Guid companyFileId, out Guid? companyFileDataId);

        void BeginUpgradeCompanyFile(Guid companyFileId, string userName, string userPassword, Version applicationVersion, string applicationLicenceXml);
    }
}
