namespace VALNEVIK.Huxley.Utilities.Types
{
    /// <summary>A value of the payment summary annual report file: ExemptReportableFringeBenefitAmount.</summary>
    public class ExemptReportableFringeBenefitAmount
    {
        public ExemptReportableFringeBenefitAmount(int value)
        {
            Value = value;
        }

        public int Value { get; }
    }
}
