namespace VALNEVIK.Huxley.Utilities.Types
{
    /// <summary>A value of the payment summary annual report file: FringeBenefitAmount.</summary>
    public class FringeBenefitAmount
    {
        public FringeBenefitAmount(int value)
        {
            Value = value;
        }

        public int Value { get; }
    }
}
