namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    /// <summary>
    /// The repository of TransferMoneyTemplate records.
    /// </summary>
    public interface ITransferMoneyTemplateRepository
    {
    }
}
