/*
 * Pairs a card's record ID with its addresses, which PresentationLookupService sorts by address
 * index.
 */
using VALNEVIK.Huxley.Presentation.API.PresentationEntities;

namespace VALNEVIK.Huxley.Services.Presentation
{
    public class CardAddressLookup : ICardAddressLookup
    {
        public int Id { get; set; }

        public ICardAddressSummary[] Addresses { get; set; }
    }
}
