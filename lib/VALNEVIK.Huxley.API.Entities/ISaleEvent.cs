namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>A sale (invoice) to a customer.</summary>
    public interface ISaleEvent : IBaseTransferEvent
    {
        /// <summary>
        /// The sale's unique id, the one the online services know it by.
        /// </summary>
        global::System.Guid? UID { get; }
    }
}
