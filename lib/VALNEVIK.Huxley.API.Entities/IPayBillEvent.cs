namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// The business event that pays supplier bills.
    /// </summary>
    public interface IPayBillEvent : IBusinessEventBase
    {
    }
}
