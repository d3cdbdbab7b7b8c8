namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>A screen setting kept with an event (see EventPropertyKeys): a plain value.</summary>
    public class PropertyObject
    {
        public PropertyObject(object value)
        {
            Value = value;
        }

        public object Value { get; }

        /// <summary>The value as a flag: a bool as it is, a text "true"/"false" read, anything else false.</summary>
        public bool ToBoolOrDefault()
        {
            if (Value is bool b)
            {
                return b;
            }

            return Value != null && bool.TryParse(Value.ToString(), out var parsed) && parsed;
        }
    }
}
