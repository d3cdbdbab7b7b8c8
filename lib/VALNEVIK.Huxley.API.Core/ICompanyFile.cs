using System;
using VALNEVIK.Huxley.API.Configuration;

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

        /// <summary>
        /// The file's financial-year settings, read afresh on each call.
        /// </summary>
        IAccountingProperties AccountingProperties { get; }
    }
}
