namespace VALNEVIK.Huxley.Utilities.Types
{
    /// <summary>A value of the payment summary annual report file: ExemptForeignIncome.</summary>
    public class ExemptForeignIncome
    {
        public ExemptForeignIncome(int value)
        {
            Value = value;
        }

        public int Value { get; }
    }
}
