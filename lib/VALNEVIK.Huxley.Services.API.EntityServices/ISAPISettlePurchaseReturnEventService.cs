using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Accounting;
using VALNEVIK.Huxley.Services.API.Core;

namespace VALNEVIK.Huxley.Services.API.EntityServices
{
    /// <summary>The service side of the debit settlements.</summary>
    public interface ISAPISettlePurchaseReturnEventService : IIntSettlePurchaseReturnEventService, ISAPIEventManagementService<ISettlePurchaseReturnEvent>
    {
    }
}
