using System.Collections.Generic;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.Services.API.Events;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    /// <summary>The repository of bill payments.</summary>
    public interface IPayBillEventRepository : IRepository<ISAPIPayBillEvent>
    {
        /// <summary>The date of the last payment applied to the bill (leaving out the one given); null when none is.</summary>
        System.DateTime? GetLastPaymentDateForPurchase(IUnitOfWork uow, int purchaseEventId, int? excludedPaymentId);

        ISAPIPayBillToPurchaseEventLine GetNewPurchaseEventLine();

        /// <summary>Whether a payment has a line applied to the bill.</summary>
        bool HasAnyPaymentsForPurchase(IUnitOfWork uow, int purchaseEventId);

        /// <summary>The payments with a line applied to the purchase order (deposits).</summary>
        IEnumerable<ISAPIPayBillEvent> GetPaymentsForOrder(IUnitOfWork uow, int purchaseOrderId);
    }
}
