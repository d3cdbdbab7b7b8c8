namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    /// <summary>
    /// The repository of CashPaymentEventTemplate records.
    /// </summary>
    public interface ICashPaymentEventTemplateRepository
    {
    }
}
