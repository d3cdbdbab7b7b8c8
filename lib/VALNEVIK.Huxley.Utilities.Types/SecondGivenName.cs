namespace VALNEVIK.Huxley.Utilities.Types
{
    /// <summary>A value of the payment summary annual report file: SecondGivenName.</summary>
    public class SecondGivenName
    {
        public SecondGivenName(string value)
        {
            Value = value;
        }

        public string Value { get; }
    }
}
