using VALNEVIK.Huxley.API.Entities.TimeBilling;
using VALNEVIK.Huxley.API.Services.TimeBilling;
using VALNEVIK.Huxley.Services.API.Core;

namespace VALNEVIK.Huxley.Services.API.EntityServices
{
    /// <summary>
    /// The service side of the ActivityTransaction service.
    /// </summary>
    public interface ISAPIActivityTransactionService : IIntActivityTransactionService, ISAPIBusinessObjectService<IActivityTransaction>
    {
    }
}
