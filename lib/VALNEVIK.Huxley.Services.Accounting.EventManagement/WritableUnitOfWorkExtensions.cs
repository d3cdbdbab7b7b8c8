using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.Services.API.Core;

namespace VALNEVIK.Huxley.Services.Accounting.EventManagement
{
    /// <summary>
    /// The company file's units of work asked for by whether they are writable (the purchase service names them so).
    /// </summary>
    public static class WritableUnitOfWorkExtensions
    {
        public static IUnitOfWork GetNewUnitOfWork(this ISAPICompanyFile companyFile, bool writable)
        {
            return companyFile.GetNewUnitOfWork(readOnly: !writable);
        }

        public static IUnitOfWork GetSummaryDataSession(this ISAPICompanyFile companyFile, bool writable)
        {
            return companyFile.GetSummaryDataSession();
        }
    }
}
