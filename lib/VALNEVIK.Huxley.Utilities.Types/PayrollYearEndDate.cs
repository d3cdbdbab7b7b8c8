using System;

namespace VALNEVIK.Huxley.Utilities.Types
{
    /// <summary>A value of the payment summary annual report file: PayrollYearEndDate.</summary>
    public class PayrollYearEndDate
    {
        public PayrollYearEndDate(DateTime value)
        {
            Value = value;
        }

        public DateTime Value { get; }
    }
}
