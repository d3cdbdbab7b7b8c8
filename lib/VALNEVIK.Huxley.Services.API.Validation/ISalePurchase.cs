namespace VALNEVIK.Huxley.Services.API.Validation
{
    /// <summary>
    /// A sale or purchase document validated for its card, the card's reference and its category.
    /// </summary>
    public interface ISalePurchase
    {
        int? CardId { get; }

        string ReferenceForCard { get; }

        int? CategoryId { get; }
    }
}
