using VALNEVIK.Huxley.BusinessLayer.Core;

namespace VALNEVIK.Huxley.API.Core
{
    /// <summary>
    /// The internal side of a company file: new data sessions on its database.
    /// </summary>
    public interface IIntCompanyFile : ICompanyFile
    {
        IUnitOfWork GetNewDataSession(bool readOnly = false);

        /// <summary>
        /// True for a file kept by the cloud file service.
        /// </summary>
        bool IsOnlineFile { get; }
        IAccountingProperties AccountingProperties { get; }

        VALNEVIK.Huxley.API.Entities.IUser CurrentUser { get; }
    }
}
