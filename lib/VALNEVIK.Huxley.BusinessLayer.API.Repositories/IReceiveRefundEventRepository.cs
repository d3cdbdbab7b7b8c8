using VALNEVIK.Huxley.Services.API.Events;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    /// <summary>The repository of received refunds.</summary>
    public interface IReceiveRefundEventRepository : IRepository<ISAPIReceiveRefundEvent>
    {
    }
}
