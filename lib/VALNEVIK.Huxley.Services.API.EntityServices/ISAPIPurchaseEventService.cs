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

        /// <summary>The first of the given event ids that no purchase uses yet, or null.</summary>
        string GetFirstAvailableEventIdOrNull(List<string> eventIds);

        void DeleteQuoteReferences(IDataSession ds, int quoteId);
        bool HasEventsReferenceAccountId(IDataSession ds, int accountId);

        bool HasEventsReferenceCardId(IDataSession ds, int cardId);
    }
}
