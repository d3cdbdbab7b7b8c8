using System;

namespace VALNEVIK.Huxley.Utilities.Types
{
    /// <summary>A value of the payment summary annual report file: PayrollYearStartDate.</summary>
    public class PayrollYearStartDate
    {
        public PayrollYearStartDate(DateTime value)
        {
            Value = value;
        }

        public DateTime Value { get; }
    }
}
