/*
 * Carries one card for a pick list; PresentationLookupService fills these for employee cards only
 * and sums the card's balance rows into CurrentBalance.
 */
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Presentation.API.PresentationEntities;

namespace VALNEVIK.Huxley.Services.Presentation
{
    public class CardLookup : ICardLookup
    {
        public int Id { get; set; }

        /// <summary>
        /// PresentationLookupService never sets ChangeCtr, so it stays null on the lookups it
        /// returns.
        /// </summary>
        public byte[] ChangeCtr { get; set; }

        public CardType Type { get; set; }

        public string Identifier { get; set; }

        public string Name { get; set; }

        public string Name2 { get; set; }

        public string CompanyName { get; set; }

        public bool IsIndividual { get; set; }

        public bool IsVisible { get; set; }

        public decimal CurrentBalance { get; set; }

        public int? ForeignCurrencyId { get; set; }
    }
}
