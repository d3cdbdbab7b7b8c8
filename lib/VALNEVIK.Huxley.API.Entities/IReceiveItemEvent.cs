namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// The business event that receives ordered items.
    /// </summary>
    public interface IReceiveItemEvent : IBusinessEventBase
    {
    }
}
