using VALNEVIK.Huxley.API.Core;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Accounting;
using VALNEVIK.Huxley.Services.API.Core;

namespace VALNEVIK.Huxley.Services.API.EntityServices
{
    public interface ISAPISaleEventService : IIntSaleEventService, ISAPIEventManagementService<ISaleEvent>
    {
        bool HasEventsReferenceShippingMethodId(IDataSession ds, int shippingMethodId);

        /// <summary>The first of the given event ids that no sale uses yet, or null.</summary>
        string GetFirstAvailableEventIdOrNull(List<string> eventIds);

        void DeleteQuoteReferences(IDataSession ds, int quoteId);

        bool HasEventsReferenceReferralSourceId(IDataSession ds, int referralSourceId);

        void DeleteActivitySlipTransactionReferences(IDataSession ds, int activitySlipTransactionId);

        bool HasEventsReferenceAccountId(IDataSession ds, int accountId);

        IEnumerable<VALNEVIK.Huxley.Services.API.Events.ISAPISaleEvent> GetSaleEventBySalesPersonId(IDataSession ds, int salesPersonId);

        bool HasEventsReferencedCard(IDataSession ds, int cardId);
    }
}
