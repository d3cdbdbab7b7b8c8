namespace VALNEVIK.Huxley.API.Services.Accounting
{
    /// <summary>
    /// CashPaymentServiceLocalTax.
    /// </summary>
    public interface ICashPaymentServiceLocalTax
    {
    }
}
