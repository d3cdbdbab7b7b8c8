namespace VALNEVIK.Huxley.Core.General
{
    /// <summary>The units of an item in stock and their value.</summary>
    public class CountAndValue
    {
        public double Count { get; set; }

        public decimal Value { get; set; }
    }
}
