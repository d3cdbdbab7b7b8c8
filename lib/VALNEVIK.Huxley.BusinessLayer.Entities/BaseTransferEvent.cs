namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// The entity class of an event that moves money to or from a card; the sale and purchase rules exempt
    /// its reversals from the category requirement.
    /// </summary>
    public abstract class BaseTransferEvent : BusinessEvent
    {
    }
}
