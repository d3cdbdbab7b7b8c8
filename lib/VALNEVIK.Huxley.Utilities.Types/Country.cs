namespace VALNEVIK.Huxley.Utilities.Types
{
    /// <summary>A value of the payment summary annual report file: Country.</summary>
    public class Country
    {
        public Country(string value)
        {
            Value = value;
        }

        public string Value { get; }
    }
}
