namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>A card's activity in a financial year.</summary>
    public class CardActivity : ICardActivity
    {
        public int YearIndex { get; set; }
    }
}
