// Stands in for the client of the online event bus that the services tell about changes (reconciliations).
namespace VALNEVIK.Huxley.Utilities.EventEmitter
{
    public interface IEventEmitter
    {
        void EmitEvent<T>(IEvent<T> eventToEmit);
    }
}
