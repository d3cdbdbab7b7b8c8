namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    /// <summary>
    /// The repository of CashPaymentEvent records.
    /// </summary>
    public interface ICashPaymentEventRepository
    {
    }
}
