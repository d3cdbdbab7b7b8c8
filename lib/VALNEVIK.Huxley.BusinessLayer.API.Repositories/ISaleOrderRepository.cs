using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.Services.API.OrderQuotes;
using VALNEVIK.Huxley.Utilities.Sequences;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    public interface ISaleOrderRepository : IRepository<ISAPISaleOrder>
    {
        /// <summary>The id of the latest order whose id carries a running number, or null.</summary>
        IEventIdentifier GetMostRecentValidDisplayID(IUnitOfWork uow);

        /// <summary>
        /// True when any order with that status has a payment (deposit) recorded against it.
        /// </summary>
        bool HasOrdersWithPayments(IUnitOfWork uow, VALNEVIK.Huxley.API.Core.SaleOrderStatus status);
    }
}
