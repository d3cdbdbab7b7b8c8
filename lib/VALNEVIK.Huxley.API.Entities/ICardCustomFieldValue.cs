using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>The value of one of the card's custom fields (Index 1 to 3).</summary>
    public interface ICardCustomFieldValue : IDomainObject
    {
        int Index { get; set; }

        string Value { get; set; }
    }
}
