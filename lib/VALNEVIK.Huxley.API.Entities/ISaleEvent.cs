namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>A sale (invoice) to a customer.</summary>
    public interface ISaleEvent : IBaseTransferEvent
    {
    }
}
