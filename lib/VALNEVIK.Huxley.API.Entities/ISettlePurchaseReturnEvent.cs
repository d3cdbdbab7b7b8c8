namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// The business event that settles a supplier debit.
    /// </summary>
    public interface ISettlePurchaseReturnEvent : IBusinessEventBase
    {
    }
}
