namespace VALNEVIK.Huxley.Presentation.API.PresentationEntities
{
    /// <summary>One address of a card (its index: 1 is the first address).</summary>
    public interface ICardAddressSummary
    {
        int AddressIndex { get; }

        string Street { get; }

        string City { get; }

        string State { get; }

        string PostalCode { get; }

        string Country { get; }
    }
}
