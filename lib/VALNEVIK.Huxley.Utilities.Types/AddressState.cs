namespace VALNEVIK.Huxley.Utilities.Types
{
    /// <summary>A value of the payment summary annual report file: AddressState.</summary>
    public class AddressState
    {
        public AddressState(string value)
        {
            Value = value;
        }

        public string Value { get; }
    }
}
