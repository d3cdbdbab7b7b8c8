using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>The value of one of a card's custom fields, read with the card.</summary>
    public class CardCustomFieldValue : EntityBase, ICardCustomFieldValue
    {
        public int Index { get; set; }

        public string Value { get; set; }
    }
}
