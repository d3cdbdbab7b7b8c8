namespace VALNEVIK.Huxley.Utilities.Types
{
    /// <summary>A value of the payment summary annual report file: ReportableFringeBenefitAmount.</summary>
    public class ReportableFringeBenefitAmount
    {
        public ReportableFringeBenefitAmount(int value)
        {
            Value = value;
        }

        public int Value { get; }
    }
}
