using VALNEVIK.Huxley.API.Entities.TimeBilling;
using VALNEVIK.Huxley.API.Services.Core;

namespace VALNEVIK.Huxley.API.Services.TimeBilling
{
    /// <summary>
    /// The published side of the ActivityTransaction service.
    /// </summary>
    public interface IIntActivityTransactionService : IActivityTransactionService, IIntBusinessObjectService<IActivityTransaction>
    {
    }
}
