namespace VALNEVIK.Huxley.Utilities.Types
{
    /// <summary>A value of the payment summary annual report file: AllowanceTotal.</summary>
    public class AllowanceTotal
    {
        public AllowanceTotal(int value)
        {
            Value = value;
        }

        public int Value { get; }
    }
}
