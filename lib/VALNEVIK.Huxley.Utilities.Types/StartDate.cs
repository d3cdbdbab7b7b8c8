using System;

namespace VALNEVIK.Huxley.Utilities.Types
{
    /// <summary>A value of the payment summary annual report file: StartDate.</summary>
    public class StartDate
    {
        public StartDate(DateTime value)
        {
            Value = value;
        }

        public DateTime Value { get; }
    }
}
