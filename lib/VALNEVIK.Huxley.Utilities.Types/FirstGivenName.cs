namespace VALNEVIK.Huxley.Utilities.Types
{
    /// <summary>A value of the payment summary annual report file: FirstGivenName.</summary>
    public class FirstGivenName
    {
        public FirstGivenName(string value)
        {
            Value = value;
        }

        public string Value { get; }
    }
}
