namespace VALNEVIK.Huxley.Services.API.EntityServices
{
    /// <summary>
    /// SAPIActivitySlipTransactionService.
    /// </summary>
    public interface ISAPIActivitySlipTransactionService
    {
    }
}
