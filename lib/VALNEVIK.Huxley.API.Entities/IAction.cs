using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// An action that a schedule runs when it falls due.
    /// </summary>
    public interface IAction : IAggregateRoot
    {
        int Id { get; }
    }
}
