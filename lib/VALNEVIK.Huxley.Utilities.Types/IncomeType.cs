namespace VALNEVIK.Huxley.Utilities.Types
{
    /// <summary>A value of the payment summary annual report file: IncomeType.</summary>
    public class IncomeType
    {
        public IncomeType(string value)
        {
            Value = value;
        }

        public string Value { get; }
    }
}
