namespace VALNEVIK.Huxley.API.Services.Accounting
{
    /// <summary>
    /// PurchaseOrderServiceLocalTax.
    /// </summary>
    public interface IPurchaseOrderServiceLocalTax
    {
    }
}
