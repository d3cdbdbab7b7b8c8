using VALNEVIK.Huxley.API.Entities.TimeBilling;
using VALNEVIK.Huxley.API.Services.TimeBilling;
using VALNEVIK.Huxley.Services.API.Core;

namespace VALNEVIK.Huxley.Services.API.EntityServices
{
    /// <summary>
    /// The service side of the activity slip transaction service.
    /// </summary>
    public interface ISAPIActivitySlipTransactionService : IActivitySlipTransactionService, ISAPIBusinessObjectService<IActivitySlipTransaction>
    {
    }
}
