using System;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Security.Licensing;

namespace VALNEVIK.Huxley.API.Core
{
    /// <summary>
    /// An open company file: the application that opened it and the profile of the product it was made for.
    /// </summary>
    public interface ICompanyFile : IDisposable
    {
        ICompanyFileCulture Culture { get; }

        IApplication Application { get; }

        IProductProfile ProductProfile { get; }

        VALNEVIK.Huxley.API.Services.Core.IDefaultAccountSettingsService DefaultAccountSettingsService { get; }

        /// <summary>
        /// The file's financial-year settings, read afresh on each call.
        /// </summary>
        IAccountingProperties AccountingProperties { get; }

        /// <summary>
        /// The licence the file runs under (worked out once; RefreshLicence works it out again).
        /// </summary>
        ICompanyFileLicence Licence { get; }

        /// <summary>
        /// Logs the system user in; false when no session was given.
        /// </summary>
        bool LoginSystemUser(string userName);

        /// <summary>
        /// The file's company details, null when none are stored.
        /// </summary>
        ICompany Company { get; }

        IConnection Connection { get; }
    }
}
