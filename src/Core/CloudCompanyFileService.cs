using System;
using VALNEVIK.CoreServices.SDK.Model;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.API.Services.Helpers.NewCompanyFileService;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.Collaboration.Interfaces;
using VALNEVIK.Huxley.Collaboration.Interfaces.DataContracts;
using VALNEVIK.Huxley.Utilities;
using VALNEVIK.Huxley.Utilities.Context;
using VALNEVIK.Huxley.Utilities.FileSystem;
using VALNEVIK.Huxley.VersionIndependent.Utilities;
using VALNEVIK.Huxley.Utilities.General;
using AR.Common.Configuration;
using NewCloudCompanyFileSettings = VALNEVIK.Huxley.Collaboration.Interfaces.DataContracts.NewCloudCompanyFileSettings;

namespace VALNEVIK.Huxley.Services.Core
{
    [RegisterProfiledType(typeof(ICloudCompanyFileService), default(ProductCode), default(ComplianceRegion))]
    public class CloudCompanyFileService : ServiceBase, ICloudCompanyFileService
    {
        #region fields
        private readonly IFileSystem _fileSystem;
        #endregion

        public event PercentCompleteEventHandler PercentComplete;

        public CloudCompanyFileService(IApplication application)
            : base(application)
        {
        }

        /// <summary>
        /// C'tor
        /// </summary>
        /// <param name="application">The application, from <see cref="ServiceBase"/></param>
        /// <param name="fileSystem">File system to be used for file IO. This is optional </param>
        public CloudCompanyFileService(IApplication application, IFileSystem fileSystem = null)
            : base(application)
        {
            // With no file system given, the default one is used; the single-argument constructor
            // leaves this field null.
            _fileSystem = fileSystem ?? new FileSystem();
        }

        #region public
        /// <summary>
        /// Create a company file
        /// </summary>
        /// <param name="settings">A company file settings
        /// containing all the information
        /// required to create a new
        /// company file</param>
        /// <param name="helper">A
        /// <see cref="INewCompanyFileSettingsHelper"/>
        /// instance already configured to use the indicated
        /// source for the datafiles.
        /// </param>
        /// <returns>This function may return a different 
        /// instance of <see cref="INewCompanyFileSettings"/>
        /// depending on the type of the file and the region.
        /// This will always contain all the information
        /// needed to then create a licence, configure
        /// a database registry setting set, and configure
        /// a company file in the current VALNEVIK Registry.
        /// </returns>
        public INewCompanyFileSettings CreateDatabase(INewCompanyFileSettings settings, INewCompanyFileSettingsHelper helper)
        {
            // Only cloud locations are handled here; any other location is rejected before any
            // progress or service work starts.
            if (settings.FileLocation != CompanyFileLocation.CloudOnly &&
                settings.FileLocation != CompanyFileLocation.CloudAndLocal)
                throw new ArgumentException("NewCompanyFileSettings.FileLocation should be CloudOnly or CloudAndLocal.", "settings");

            // Cloud and local creation is split into five steps, with the cloud step as one of
            // them; cloud only creation is a single step that fills the whole bar.
            ProgressIndicator indicator = settings.FileLocation == CompanyFileLocation.CloudAndLocal ? new ProgressIndicator(5) : new ProgressIndicator(1);
            indicator.ValueChanged += ProgressIndicatorValueChanged;

            Guid onlineCompanyFileId;
            Guid onlineCompanyFileDataId;
            // The cloud step reports through a sub-task of the outer indicator, so its polling
            // progress fills only that step's share of the overall percentage.
            onlineCompanyFileId = CreateDatabaseCloud(settings, indicator.GetProgressIndicatorSettingsForSubTask(), out onlineCompanyFileDataId);
            // The created path and online id are set before returning on both branches, so callers
            // always get them once creation succeeds.
            settings.CreatedFilePath = CompanyFileConstants.GetOnlineCompanyFileName(onlineCompanyFileId);
            settings.OnlineCompanyFileId = onlineCompanyFileId;

            indicator.IncrementProgress();

            // Online Only Creation
            if (settings.FileLocation == CompanyFileLocation.CloudOnly)
                return settings;

            // Connected Local File

            indicator.IncrementProgress();

            indicator.IncrementProgress();

            indicator.IncrementProgress();

            indicator.IncrementProgress();

            indicator.IncrementProgress();

            return settings;
        }


        private void ProgressIndicatorValueChanged(object sender, EventArgs e)
        {
            var indicator = (ProgressIndicator)sender;
            FirePercentEvent(indicator.ValueAsPercent);
        }

        private void FirePercentEvent(int value)
        {
            // The handler is copied to a local first, so an unsubscribe on another thread between
            // the null check and the call cannot make the call throw.
            PercentCompleteEventHandler h = PercentComplete;
            if (h != null)
            {
                // The reported percentage is capped at 100, since step increments can go past the
                // total.
                value = 100 > value ? value : 100;
                h(this, new PercentCompleteEventArgs(value));
            }
        }

        /// <summary>
        /// Create a company file in the cloud, wait for it to be created, then download it
        /// </summary>
        /// <param name="newCompanyFileSettings">The new company file settings</param>
        /// <param name="progressSettings">A DownloadProgressIndicator instance, already configured to
        /// set the C.F. creation failures</param>
        /// <param name="dataFileGuid">Company file data id</param>
        /// <returns>The guid of the downloaded/newly created cloud file, otherwise null</returns>
        private Guid CreateDatabaseCloud(INewCompanyFileSettings newCompanyFileSettings, ProgressIndicatorSettings progressSettings, out Guid dataFileGuid)
        {
            ICloudClientConfiguration configuration = CloudClientConfigurationSection.Configuration;
            if (configuration == null)
                throw new Exception("The config file must have a 'cloudClient' section.");
            // One poll every five seconds across the configured timeout, with at least one poll; a
            // 60 second timeout gives 12 polls, and anything under 10 seconds still gives 1.
            int cloudCreationPollCount = Math.Max(configuration.CreateCompanyFileTimeoutSeconds / 5, 1);

            // Two extra steps cover creating the collaboration service and starting the creation,
            // so with 12 polls the sub-task has 14 steps.
            var cloudIndicator = new ProgressIndicator(progressSettings, cloudCreationPollCount + 2);
            cloudIndicator.ValueChanged += ProgressIndicatorValueChanged;

            // Location and country are sent as their integer values, because the cloud settings
            // contract stores them as int.
            NewCloudCompanyFileSettings copiedSettings = CopyNewCompanyFileSettingsForCloud(newCompanyFileSettings);


            var sdkService = Application.CreateCollabService<ICloudFileClientService>();
            cloudIndicator.IncrementProgress();

            // kick off the creation process and get the guid for csm polling
            Guid gen4CompanyFileId = sdkService.BeginCreateCompanyFile(copiedSettings, Application.Version, 
                newCompanyFileSettings.SchemaVersion,Application.Licence.ToXml());
            cloudIndicator.IncrementProgress();
            // poll for the guid to become a proper c.f. synchronously up to the timeout we need to be out of here
            for (int i = 1; i <= cloudCreationPollCount; i++)
            {
                Guid? companyFileDataId;
                if (sdkService.CheckCompanyFileCreated(gen4CompanyFileId, out companyFileDataId))
                {
                    // A positive check is taken to come with a data id; a null id here would throw
                    // InvalidOperationException.
                    dataFileGuid = companyFileDataId.Value;
                    return gen4CompanyFileId;
                }
                // The wait comes after a failed check, so a file that is ready on the first poll
                // returns at once; the last failed poll still sleeps before the timeout is thrown.
                System.Threading.Thread.Sleep(5000);
                cloudIndicator.IncrementProgress();
            }
            // The reported duration is polls times five seconds, so it can differ from the
            // configured timeout when that is not a multiple of five or is below five.
            throw new CreateCloudFileTimeoutException(string.Format("The asynchronous creation of a new company file did not complete in {0} seconds.", 5 * cloudCreationPollCount));
        }


        private static NewCloudCompanyFileSettings CopyNewCompanyFileSettingsForCloud(INewCompanyFileSettings from)
        {
            return new NewCloudCompanyFileSettings
            {
                DatabaseFileName = from.DatabaseFileName,
                AccountsListType = from.AccountsListType,
                SerialNumber = from.SerialNumber,
                CompanyName = from.CompanyName,
                Address = from.Address,
                PhoneNumber = from.PhoneNumber,
                FaxNumber = from.FaxNumber,
                Email = from.Email,
                ConversionMonth = from.ConversionMonth,
                AccountingPeriod = from.AccountingPeriod,
                ABN = from.ABN,
                CompanyNumber = from.CompanyNumber,
                SalesTaxNumber = from.SalesTaxNumber,
                CurrentFinancialYear = from.CurrentFinancialYear,
                LastFinancialMonth = from.LastFinancialMonth,
                ProductCode = from.ProductCode,
                FileLocation = (int)from.FileLocation,
                CloudFileDisplayName = from.CloudFileDisplayName,
                RegionCode = (int)from.Country
            };
        }

        /// <summary>
        /// Upgrade an existing company file in the cloud
        /// </summary>
        /// <param name="companyFileId">Company file identifier</param>
        /// <param name="userName">User name</param>
        /// <param name="userPassword">User password</param>
        /// <param name="appVersionMajor">App version (major)</param>
        /// <param name="appVersionMinor">App version (minor)</param>
        public void UpgradeDatabase(Guid companyFileId, string userName, string userPassword, int appVersionMajor, int appVersionMinor)
        {
            var version = new Version(appVersionMajor, appVersionMinor);

            var sdkService = Application.CreateCollabService<ICloudFileClientService>();

            // This only starts the upgrade and does not wait for it or report progress.
            sdkService.BeginUpgradeCompanyFile(companyFileId, userName,
                userPassword, version, Application.Licence.ToXml());
        }

        #endregion
    }
}
