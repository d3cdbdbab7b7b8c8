using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.Services.API.Events;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    public interface ICashReceiptEventRepository : IRepository<ISAPICashReceiptEvent>
    {
        /// <summary>Whether the event's money has gone into a bank deposit (a deposit's line points at it).</summary>
        bool IsIncludedInBankDeposit(VALNEVIK.Huxley.API.Core.IDataSession uow, ISAPIBusinessEvent businessEvent);
    }
}
