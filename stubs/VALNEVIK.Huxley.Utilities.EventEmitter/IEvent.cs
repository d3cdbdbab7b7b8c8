// Stands in for the online event bus's event envelope.
namespace VALNEVIK.Huxley.Utilities.EventEmitter
{
    public interface IEvent<T>
    {
        string Type { get; }

        T Payload { get; }
    }
}
