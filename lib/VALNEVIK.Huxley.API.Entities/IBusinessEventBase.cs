using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// A business event (a recorded transaction).
    /// </summary>
    public interface IBusinessEventBase : IAggregateRoot
    {
        int Id { get; }
    }
}
