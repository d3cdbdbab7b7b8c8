namespace VALNEVIK.Huxley.Utilities.Types
{
    /// <summary>A value of the payment summary annual report file: Suburb.</summary>
    public class Suburb
    {
        public Suburb(string value)
        {
            Value = value;
        }

        public string Value { get; }
    }
}
