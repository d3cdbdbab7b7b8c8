namespace VALNEVIK.Huxley.Utilities.Types
{
    /// <summary>A value of the payment summary annual report file: TotalTaxWithheld.</summary>
    public class TotalTaxWithheld
    {
        public TotalTaxWithheld(int value)
        {
            Value = value;
        }

        public int Value { get; }
    }
}
