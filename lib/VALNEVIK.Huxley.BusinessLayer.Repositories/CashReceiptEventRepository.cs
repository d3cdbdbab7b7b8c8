using System.Linq;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.DataAccessLayer;
using VALNEVIK.Huxley.Services.API.Events;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    public class CashReceiptEventRepository : BusinessEventRepositoryBase<CashReceiptEvent, ISAPICashReceiptEvent>, ICashReceiptEventRepository
    {
        public bool HasAnySubTransactionsForRefund(IUnitOfWork uow, int refundId)
        {
            return Table(uow).Any(e => e.ConnectedBusinessEventId == refundId);
        }

        public bool IsIncludedInBankDeposit(VALNEVIK.Huxley.API.Core.IDataSession uow, ISAPIBusinessEvent businessEvent)
        {
            if (businessEvent == null || businessEvent.Id <= 0)
            {
                return false;
            }

            var id = businessEvent.Id;
            return ((HuxleyDataContext)uow).Set<CashReceiptEventBankDepositLine>().Any(l => l.BusinessEventId == id);
        }
    }
}
