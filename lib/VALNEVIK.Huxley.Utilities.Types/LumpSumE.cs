namespace VALNEVIK.Huxley.Utilities.Types
{
    /// <summary>A value of the payment summary annual report file: LumpSumE.</summary>
    public class LumpSumE
    {
        public LumpSumE(int value)
        {
            Value = value;
        }

        public int Value { get; }
    }
}
