namespace VALNEVIK.Huxley.Utilities.Types
{
    /// <summary>A value of the payment summary annual report file: Tfn.</summary>
    public class Tfn
    {
        public Tfn(string value)
        {
            Value = value;
        }

        public string Value { get; }
    }
}
