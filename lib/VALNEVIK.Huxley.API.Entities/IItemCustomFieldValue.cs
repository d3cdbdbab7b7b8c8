using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// The value of one of the item's custom fields (by the field's index).
    /// </summary>
    public interface IItemCustomFieldValue : IDomainObject
    {
        int Index { get; set; }

        string Value { get; set; }
    }
}
