using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// A custom field value of an item, told apart from its other values by Index.
    /// </summary>
    public class ItemCustomFieldValue : EntityBase, IItemCustomFieldValue
    {
        public int ItemId { get; set; }

        public int Index { get; set; }

        public string Value { get; set; }
    }
}
