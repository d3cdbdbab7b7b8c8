using System;
using VALNEVIK.Huxley.API.Services.Core;

namespace VALNEVIK.Huxley.API.Services.Accounting
{
    /// <summary>Processes a sale container: saves its sale on its account.</summary>
    public interface ISaleContainerService : IService
    {
        /// <summary>Saves the container's sale; gives back the sale's id, unique id, customer card id (0 for none) and number.</summary>
        void ProcessContainer(SaleEventContainer container, out int saleEventId, out Guid saleEventUid, out int cardId, out string eventId);
    }
}
