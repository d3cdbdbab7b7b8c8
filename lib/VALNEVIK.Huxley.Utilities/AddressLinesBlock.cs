namespace VALNEVIK.Huxley.Utilities
{
    /// <summary>A street address as two lines.</summary>
    public class AddressLinesBlock
    {
        public string Line1 { get; set; }

        public string Line2 { get; set; }
    }
}
