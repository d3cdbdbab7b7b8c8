namespace VALNEVIK.Huxley.Utilities.Types
{
    /// <summary>A value of the payment summary annual report file: Surname.</summary>
    public class Surname
    {
        public Surname(string value)
        {
            Value = value;
        }

        public string Value { get; }
    }
}
