using System;

namespace VALNEVIK.Huxley.Utilities.Types
{
    /// <summary>A value of the payment summary annual report file: DateOfBirth.</summary>
    public class DateOfBirth
    {
        public DateOfBirth(DateTime? value)
        {
            Value = value;
        }

        public DateTime? Value { get; }
    }
}
