namespace VALNEVIK.Huxley.API.Enums
{
    /// <summary>
    /// The layout that new sales and purchases start with.
    /// </summary>
    public enum SaleLayoutType : short
    {
        None = 0,
        Service = 1,
        Item = 2,
        Professional = 3,
        TimeBilling = 4,
        Miscellaneous = 5
    }
}
