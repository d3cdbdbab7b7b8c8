namespace VALNEVIK.Huxley.Utilities.Types
{
    /// <summary>A value of the payment summary annual report file: LumpSumB.</summary>
    public class LumpSumB
    {
        public LumpSumB(int value)
        {
            Value = value;
        }

        public int Value { get; }
    }
}
