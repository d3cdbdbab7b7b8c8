namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>Which invoices or bills a query returns: open, closed or all.</summary>
    public enum InvoiceStatus
    {
        All,
        OpenOnly,
        ClosedOnly,
        Open = OpenOnly,
        Closed = ClosedOnly
    }
}
