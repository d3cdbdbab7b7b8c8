using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// Two card records to combine.
    /// </summary>
    public class CardPair : ICardPair
    {
        public int PrimaryCardId { get; set; }

        public int SecondaryCardId { get; set; }
    }
}
