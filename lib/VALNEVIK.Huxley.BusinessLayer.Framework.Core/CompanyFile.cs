using System;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.DataAccessLayer;
using VALNEVIK.Huxley.Services.API.Core;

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
        }

        public IApplication Application { get; }

        public IConnection Connection { get; }

        public IProductProfile ProductProfile { get; set; }

        public RepositoryFactory RepositoryFactory { get; }

        public IUnitOfWork GetNewUnitOfWork(bool readOnly = false)
        {
            return new HuxleyDataContext((ISAPIConnection)Connection, readOnly);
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
