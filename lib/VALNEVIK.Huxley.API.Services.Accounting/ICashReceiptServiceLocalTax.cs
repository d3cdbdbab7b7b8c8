namespace VALNEVIK.Huxley.API.Services.Accounting
{
    /// <summary>The cash receipt service's taxes set on the caller's side (no call to the company file's tax service).</summary>
    public interface ICashReceiptServiceLocalTax
    {
    }
}
