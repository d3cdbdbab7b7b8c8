namespace VALNEVIK.Huxley.Utilities.Types
{
    /// <summary>A value of the payment summary annual report file: LumpSumAType.</summary>
    public class LumpSumAType
    {
        public LumpSumAType(string value)
        {
            Value = value;
        }

        public string Value { get; }
    }
}
