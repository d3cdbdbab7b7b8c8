namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// A sale (invoice).
    /// </summary>
    public interface ISaleEvent : IBaseTransferEvent
    {
    }
}
