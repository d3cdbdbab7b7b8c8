using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.Services.API.EntityServices
{
    /// <summary>The service that moves a supplier payment from one bill or order to another (a reallocation).</summary>
    public interface ISAPIReallocatePayBillEventService : ISAPIPayBillEventService
    {
        /// <summary>Saves the payment, applying the discount (local and foreign) to its bill.</summary>
        IPayBillEvent InsertItem(IPayBillEvent payBillEvent, decimal discount, decimal? discountForeign);
    }
}
