using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Core;

namespace VALNEVIK.Huxley.API.Services.Accounting
{
    /// <summary>
    /// The events that settles a supplier debit.
    /// </summary>
    public interface ISettlePurchaseReturnEventService : IBusinessObjectService<ISettlePurchaseReturnEvent>
    {
    }
}
