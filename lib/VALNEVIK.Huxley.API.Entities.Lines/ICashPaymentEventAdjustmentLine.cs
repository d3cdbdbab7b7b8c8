namespace VALNEVIK.Huxley.API.Entities.Lines
{
    /// <summary>A line that adjusts the amount of the payment.</summary>
    public interface ICashPaymentEventAdjustmentLine : ICashPaymentEventLineBase
    {
    }
}
