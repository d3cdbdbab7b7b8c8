namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// The kind of record that a custom field belongs to.
    /// </summary>
    public enum CustomFieldType
    {
        Card,
        Item
    }
}
