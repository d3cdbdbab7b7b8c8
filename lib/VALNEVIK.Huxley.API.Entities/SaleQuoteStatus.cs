namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// Where a sale quote stands.
    /// </summary>
    public enum SaleQuoteStatus
    {
        Open = 0,
        Printed = 1,
        Emailed = 2,
        Accepted = 3,
        Converted = 4,
        Invoiced = 5
    }
}
