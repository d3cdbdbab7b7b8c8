namespace VALNEVIK.Huxley.Utilities.Types
{
    /// <summary>A value of the payment summary annual report file: LumpSumD.</summary>
    public class LumpSumD
    {
        public LumpSumD(int value)
        {
            Value = value;
        }

        public int Value { get; }
    }
}
