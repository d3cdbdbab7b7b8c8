namespace VALNEVIK.Huxley.Utilities.Types
{
    /// <summary>A value of the payment summary annual report file: UnionFees.</summary>
    public class UnionFees
    {
        public UnionFees(int value)
        {
            Value = value;
        }

        public int Value { get; }
    }
}
