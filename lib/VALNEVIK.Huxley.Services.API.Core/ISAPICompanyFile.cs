/*
 * Declares what service code reaches through an open company file: its connection, the factories
 * for repositories and aggregates, the calls that open units of work and data sessions,
 * configuration services, the container, the login session and current user, and licence and
 * entitlement data. SetLoginSession sets the session either from a session object or from an id
 * and a user name.
 */
using System;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.ApplicationServices.Container.API;
using VALNEVIK.Huxley.API.Security;
using VALNEVIK.Huxley.BusinessLayer.API.EntityFactories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.Services.API.Core
{
    /// <summary>
    /// The service side of a company file: units of work on its database and the repositories that work in them.
    /// </summary>
    public interface ISAPICompanyFile : IIntCompanyFile
    {
        IConnection Connection { get; }

        RepositoryFactory RepositoryFactory { get; }

        IAggregateFactoryFactory AggregateFactoryFactory { get; }

        /// <summary>
        /// Every flag is optional, so GetNewUnitOfWork() with no arguments asks for one with all
        /// four flags false.
        /// </summary>
        IUnitOfWork GetNewUnitOfWork(bool readOnly = false, bool isReadOnly = false, bool useInMemoryHandle = false, bool transacted = false);

        IUnitOfWork GetSummaryDataSession(bool queryDatabase = false);

        IUnitOfWork GetNewDataSession(bool readOnly = false);

        ISAPIFileKeyData FileKeyData { get; }

        Guid CloudDataFileGuid { get; }

        IDefaultAccountSettingsService DefaultAccountSettingsService { get; }

        IBRVPolicy BRVPolicy { get; }

        IContainer Container { get; }

        Guid? LoginSessionId { get; }

        ILoginSession LoginSession { get; }

        IUser CurrentUser { get; }

        string UserAuthenticationId { get; }

        bool IsOnlineFile { get; }

        VALNEVIK.Huxley.API.Security.Licensing.ICompanyFileLicence RefreshLicence();

        IUserEntitlements UserEntitlements { get; }

        void UpdateAccountingProperties(DateTime conversionMonth, int lastFinancialMonth, int currentFinancialYear);

        void SetLoginSession(ILoginSession session);

        void SetLoginSession(Guid sessionId, string userName);
    }
}
