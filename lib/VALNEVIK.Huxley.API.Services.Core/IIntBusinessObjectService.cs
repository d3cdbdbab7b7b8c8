using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Services.Core
{
    /// <summary>
    /// The published side of IBusinessObjectService.
    /// </summary>
    public interface IIntBusinessObjectService<T> : IBusinessObjectService<T>, IIntBusinessObjectServiceBase
        where T : class, IAggregateRoot
    {
    }
}
