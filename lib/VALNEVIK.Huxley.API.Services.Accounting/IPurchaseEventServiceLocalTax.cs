namespace VALNEVIK.Huxley.API.Services.Accounting
{
    /// <summary>
    /// The purchase service's local tax side (set tax on the bill's lines in process).
    /// </summary>
    public interface IPurchaseEventServiceLocalTax
    {
    }
}
