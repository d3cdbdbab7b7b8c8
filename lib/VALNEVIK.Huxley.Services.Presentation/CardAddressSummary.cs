/*
 * Holds one address of a card as PresentationLookupService copies it from the card's address
 * items; AddressIndex keeps the item's own index.
 */
using VALNEVIK.Huxley.Presentation.API.PresentationEntities;

namespace VALNEVIK.Huxley.Services.Presentation
{
    public class CardAddressSummary : ICardAddressSummary
    {
        public int AddressIndex { get; set; }

        public string Street { get; set; }

        public string City { get; set; }

        public string State { get; set; }

        public string PostalCode { get; set; }

        public string Country { get; set; }
    }
}
