using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.Services.API.Events;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    public interface ICashReceiptEventRepository : IRepository<ISAPICashReceiptEvent>
    {
        /// <summary>Whether the event's money has gone into a bank deposit (a deposit's line points at it).</summary>
        /// <summary>Whether a receipt is connected to the refund (made from it).</summary>
        bool HasAnySubTransactionsForRefund(IUnitOfWork uow, int refundId);

        bool IsIncludedInBankDeposit(VALNEVIK.Huxley.API.Core.IDataSession uow, ISAPIBusinessEvent businessEvent);
    }
}
