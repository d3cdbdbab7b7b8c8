namespace VALNEVIK.Huxley.Utilities.Types
{
    /// <summary>A value of the payment summary annual report file: LumpSumA.</summary>
    public class LumpSumA
    {
        public LumpSumA(int value)
        {
            Value = value;
        }

        public int Value { get; }
    }
}
