using VALNEVIK.Huxley.API.Services.Accounting;

namespace VALNEVIK.Huxley.Services.API.EntityServices
{
    /// <summary>
    /// The service side of the events that settles a supplier debit.
    /// </summary>
    public interface ISAPISettlePurchaseReturnEventService : ISettlePurchaseReturnEventService
    {
    }
}
