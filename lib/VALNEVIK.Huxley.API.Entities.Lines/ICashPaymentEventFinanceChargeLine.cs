namespace VALNEVIK.Huxley.API.Entities.Lines
{
    /// <summary>A line that pays a finance charge.</summary>
    public interface ICashPaymentEventFinanceChargeLine : ICashPaymentEventLineBase
    {
    }
}
