namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// The business event that settles a customer credit.
    /// </summary>
    public interface ISettleSaleReturnEvent : IBusinessEventBase
    {
    }
}
