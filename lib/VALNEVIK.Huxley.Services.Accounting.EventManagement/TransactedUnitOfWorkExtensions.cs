using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.Services.API.Core;

namespace VALNEVIK.Huxley.Services.Accounting.EventManagement
{
    /// <summary>
    /// The company file's unit of work asked for by whether it must take part in a transaction (the purchase service
    /// names it so); the transaction itself is the caller's HuxleyTransactionScope.
    /// </summary>
    public static class TransactedUnitOfWorkExtensions
    {
        public static IUnitOfWork GetNewUnitOfWork(this ISAPICompanyFile companyFile, bool transactionRequired)
        {
            return companyFile.GetNewUnitOfWork(readOnly: false, transacted: transactionRequired);
        }
    }
}
