namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    /// <summary>
    /// The repository of CashReceiptEvent records.
    /// </summary>
    public interface ICashReceiptEventRepository
    {
    }
}
