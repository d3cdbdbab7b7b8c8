namespace VALNEVIK.Huxley.Utilities.Types
{
    /// <summary>A value of the payment summary annual report file: StreetAddress1.</summary>
    public class StreetAddress1
    {
        public StreetAddress1(string value)
        {
            Value = value;
        }

        public string Value { get; }
    }
}
