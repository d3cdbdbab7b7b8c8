namespace VALNEVIK.Huxley.API.Core
{
    /// <summary>
    /// Where a sale order stands.
    /// </summary>
    public enum SaleOrderStatus
    {
        Open = 0,
        Unfilled = 1,
        ToBeBackOrdered = 2
    }
}
