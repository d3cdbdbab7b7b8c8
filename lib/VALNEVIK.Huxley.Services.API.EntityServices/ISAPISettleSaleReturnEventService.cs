using VALNEVIK.Huxley.API.Services.Accounting;

namespace VALNEVIK.Huxley.Services.API.EntityServices
{
    /// <summary>
    /// The service side of the events that settles a customer credit.
    /// </summary>
    public interface ISAPISettleSaleReturnEventService : ISettleSaleReturnEventService
    {
    }
}
