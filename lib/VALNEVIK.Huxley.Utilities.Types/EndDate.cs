using System;

namespace VALNEVIK.Huxley.Utilities.Types
{
    /// <summary>A value of the payment summary annual report file: EndDate.</summary>
    public class EndDate
    {
        public EndDate(DateTime value)
        {
            Value = value;
        }

        public DateTime Value { get; }
    }
}
