namespace VALNEVIK.Huxley.Presentation.API.PresentationEntities
{
    /// <summary>The addresses of a card.</summary>
    public interface ICardAddressLookup
    {
        int Id { get; }

        ICardAddressSummary[] Addresses { get; }
    }
}
