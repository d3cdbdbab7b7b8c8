using VALNEVIK.Huxley.API.Entities.TimeBilling;
using VALNEVIK.Huxley.API.Services.Core;

namespace VALNEVIK.Huxley.API.Services.TimeBilling
{
    /// <summary>
    /// The activity slip transactions (time billed on sales).
    /// </summary>
    public interface IActivitySlipTransactionService : IBusinessObjectService<IActivitySlipTransaction>
    {
    }
}
