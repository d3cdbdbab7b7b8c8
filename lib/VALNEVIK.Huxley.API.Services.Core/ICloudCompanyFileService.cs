using System;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Services.Helpers.NewCompanyFileService;

namespace VALNEVIK.Huxley.API.Services.Core
{
    /// <summary>
    /// Creates and upgrades company files kept by the cloud file service.
    /// </summary>
    public interface ICloudCompanyFileService
    {
        event PercentCompleteEventHandler PercentComplete;

        INewCompanyFileSettings CreateDatabase(INewCompanyFileSettings settings, INewCompanyFileSettingsHelper helper);

        void UpgradeDatabase(Guid companyFileId, string userName, string userPassword, int appVersionMajor, int appVersionMinor);
    }
}
