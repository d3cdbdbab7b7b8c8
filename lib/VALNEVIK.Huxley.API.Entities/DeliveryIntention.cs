namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>How a document is to be sent (flags).</summary>
    [global::System.Flags]
    public enum DeliveryIntention
    {
        None = 0,
        Print = 1,
        Email = 2
    }
}
