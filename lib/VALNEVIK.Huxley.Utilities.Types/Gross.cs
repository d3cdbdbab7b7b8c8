namespace VALNEVIK.Huxley.Utilities.Types
{
    /// <summary>A value of the payment summary annual report file: Gross.</summary>
    public class Gross
    {
        public Gross(int value)
        {
            Value = value;
        }

        public int Value { get; }
    }
}
