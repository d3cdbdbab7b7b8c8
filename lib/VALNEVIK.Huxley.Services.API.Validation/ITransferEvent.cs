namespace VALNEVIK.Huxley.Services.API.Validation
{
    /// <summary>
    /// A money transfer (spend or receive money, or a template of one) validated for its card.
    /// </summary>
    public interface ITransferEvent
    {
        int? CardId { get; }
    }
}
