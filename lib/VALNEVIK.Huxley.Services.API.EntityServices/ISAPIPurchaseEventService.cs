using VALNEVIK.Huxley.API.Core;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Accounting;
using VALNEVIK.Huxley.Services.API.Core;

namespace VALNEVIK.Huxley.Services.API.EntityServices
{
    public interface ISAPIPurchaseEventService : IIntPurchaseEventService, ISAPIEventManagementService<IPurchaseEvent>
    {
        bool HasEventsReferenceShippingMethodId(IDataSession ds, int shippingMethodId);

        /// <summary>Adds a payment's (or allocation's) amount to what has been paid on the purchase.</summary>
        void AddAllocationAmount(IDataSession dataSession, int purchaseEventId, decimal amount, decimal amountForeign = 0M);

        void AddAllocationAmount(IDataSession dataSession, VALNEVIK.Huxley.Services.API.Events.ISAPIPurchaseEvent purchaseEvent, decimal amount, decimal? amountForeign = null);

        void SetDateClosedForDebitPurchase(IDataSession ds, int id);

        void SetDateClosedForDeletedPayment(IDataSession ds, int id);

        void UpdateSupplierAverageDaysToPayAndSetDateClosedForPayBill(IDataSession session, ClosedVoucherUpdateType updateType, IPayBillEvent allocation, int purchaseEventId);

        /// <summary>The first of the given event ids that no purchase uses yet, or null.</summary>
        string GetFirstAvailableEventIdOrNull(List<string> eventIds);

        void DeleteQuoteReferences(IDataSession ds, int quoteId);
        bool HasEventsReferenceAccountId(IDataSession ds, int accountId);

        bool HasEventsReferenceCardId(IDataSession ds, int cardId);
    }
}
