using System;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.ApplicationServices.Container.API;
using VALNEVIK.Huxley.API.Security;
using VALNEVIK.Huxley.BusinessLayer.API.EntityFactories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.EntityFactories;
using VALNEVIK.Huxley.DataAccessLayer;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Framework.Core
{
    /// <summary>
    /// An open company file: its connection, its product profile, and new units of work on its database.
    /// </summary>
    public class CompanyFile : ISAPICompanyFile, IDisposable
    {
        public CompanyFile(IApplication application, ISAPIConnection connection, IProductProfile productProfile)
        {
            Application = application;
            Connection = connection;
            ProductProfile = productProfile;
            RepositoryFactory = new RepositoryFactory();
            AggregateFactoryFactory = new AggregateFactoryFactory(productProfile);
        }

        public IApplication Application { get; }

        public IConnection Connection { get; }

        public IProductProfile ProductProfile { get; set; }

        public ICompanyFileCulture Culture => new CompanyFileCulture(ProductProfile?.ComplianceRegion ?? ComplianceRegion.Undefined);

        public RepositoryFactory RepositoryFactory { get; }

        public IAggregateFactoryFactory AggregateFactoryFactory { get; }

        private VALNEVIK.Huxley.API.Security.Licensing.ICompanyFileLicence _licence;

        public VALNEVIK.Huxley.API.Security.Licensing.ICompanyFileLicence Licence => _licence ?? RefreshLicence();

        /// <summary>
        /// Works the licence out again from the stored licence row (through the licence service).
        /// </summary>
        public VALNEVIK.Huxley.API.Security.Licensing.ICompanyFileLicence RefreshLicence()
        {
            _licence = Application.CreateService<VALNEVIK.Huxley.API.Services.CompanyFile.ILicenceService>(this).GetCompanyFileLicence();
            return _licence;
        }

        public VALNEVIK.Huxley.API.Entities.ICompany Company
        {
            get
            {
                using (var uow = GetNewUnitOfWork(true))
                {
                    return System.Linq.Enumerable.FirstOrDefault(RepositoryFactory.GetRepository<ISAPICompany>().GetAllItemsE(uow));
                }
            }
        }


        public IAccountingProperties AccountingProperties
        {
            get
            {
                using (var uow = GetNewUnitOfWork(true))
                {
                    return new VALNEVIK.Huxley.BusinessLayer.Repositories.AccountingPropertiesRepository().GetAccountingProperties(uow);
                }
            }
        }

        /// <summary>
        /// The file's key data (set when the file is opened with it); the database keys derive from it.
        /// </summary>
        public ISAPIFileKeyData FileKeyData { get; set; }

        /// <summary>
        /// The id of the file's data in the cloud (empty for a file that was never online).
        /// </summary>
        public Guid CloudDataFileGuid { get; set; }

        public Guid? LoginSessionId { get; private set; }

        public string LoginUserName { get; private set; }

        public ILoginSession LoginSession { get; private set; }

        public IUser CurrentUser => LoginSession?.User;

        public string UserAuthenticationId { get; set; }

        public bool IsOnlineFile => CloudDataFileGuid != Guid.Empty;

        public IUserEntitlements UserEntitlements { get; set; }

        public void UpdateAccountingProperties(DateTime conversionMonth, int lastFinancialMonth, int currentFinancialYear)
        {
            Application.CreateService<IAccountingPropertiesService>(this).UpdateAccountingProperties(conversionMonth, lastFinancialMonth, currentFinancialYear);
        }

        /// <summary>
        /// Logs the system user in (through the login service) and keeps its session; false when no session was
        /// given. A refused login throws.
        /// </summary>
        public bool LoginSystemUser(string userName)
        {
            var session = Application.CreateService<VALNEVIK.Huxley.API.Services.Core.ILoginService>(this).SystemLogin(userName);
            if (session == null)
            {
                return false;
            }
            SetLoginSession(session);
            return true;
        }

        public void SetLoginSession(ILoginSession session)
        {
            LoginSession = session;
        }

        public void SetLoginSession(Guid sessionId, string userName)
        {
            LoginSessionId = sessionId == Guid.Empty ? (Guid?)null : sessionId;
            LoginUserName = userName;
        }

        /// <summary>
        /// The default accounts service of this file.
        /// </summary>
        public IDefaultAccountSettingsService DefaultAccountSettingsService => Application.CreateService<IDefaultAccountSettingsService>(this);

        /// <summary>
        /// The business-rule values, read from the data model.
        /// </summary>
        public IBRVPolicy BRVPolicy { get; } = new BRVPolicy();

        /// <summary>
        /// The host's services for this file (none unless the host registers some).
        /// </summary>
        public IContainer Container { get; set; }

        /// <summary>
        /// A new unit of work; callers name the read-only flag readOnly or isReadOnly (the in-memory handle is the
        /// same database connection).
        /// </summary>
        public IUnitOfWork GetNewUnitOfWork(bool readOnly = false, bool isReadOnly = false, bool useInMemoryHandle = false, bool transacted = false)
        {
            return new HuxleyDataContext((ISAPIConnection)Connection, readOnly || isReadOnly);
        }

        public IUnitOfWork GetNewDataSession(bool readOnly = false)
        {
            return GetNewUnitOfWork(readOnly);
        }

        public IUnitOfWork GetSummaryDataSession(bool queryDatabase = false)
        {
            return GetNewUnitOfWork();
        }

        public void Dispose()
        {
            (Connection as Connection)?.Close();
        }
    }
}
