namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// The kind of record that a custom list belongs to. A card takes the values of the lists whose type is named as
    /// its card type (customer, supplier, employee, personal).
    /// </summary>
    public enum CustomListType
    {
        General,
        Card,
        Item,
        Employee,
        Customer,
        Supplier,
        Personal
    }
}
