namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// The kind of record that a custom list belongs to.
    /// </summary>
    public enum CustomListType
    {
        General,
        Card,
        Item,
        Employee
    }
}
