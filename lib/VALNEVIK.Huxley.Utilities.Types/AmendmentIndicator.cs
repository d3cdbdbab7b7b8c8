namespace VALNEVIK.Huxley.Utilities.Types
{
    /// <summary>A value of the payment summary annual report file: AmendmentIndicator.</summary>
    public class AmendmentIndicator
    {
        public AmendmentIndicator(string value)
        {
            Value = value;
        }

        public string Value { get; }
    }
}
