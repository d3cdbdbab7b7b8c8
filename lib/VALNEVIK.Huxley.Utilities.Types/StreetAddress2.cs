namespace VALNEVIK.Huxley.Utilities.Types
{
    /// <summary>A value of the payment summary annual report file: StreetAddress2.</summary>
    public class StreetAddress2
    {
        public StreetAddress2(string value)
        {
            Value = value;
        }

        public string Value { get; }
    }
}
