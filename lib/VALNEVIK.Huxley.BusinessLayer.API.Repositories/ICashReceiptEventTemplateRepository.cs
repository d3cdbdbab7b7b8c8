namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    /// <summary>
    /// The repository of CashReceiptEventTemplate records.
    /// </summary>
    public interface ICashReceiptEventTemplateRepository
    {
    }
}
