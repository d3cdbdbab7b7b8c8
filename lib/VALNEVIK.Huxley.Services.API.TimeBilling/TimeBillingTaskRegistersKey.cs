using System;

namespace VALNEVIK.Huxley.Services.API.TimeBilling
{
    /// <summary>
    /// Finds one time billing register: the activity, the year and the month.
    /// </summary>
    public sealed class TimeBillingTaskRegistersKey : IEquatable<TimeBillingTaskRegistersKey>
    {
        public TimeBillingTaskRegistersKey(int timeBillingTaskId, int year, int month)
        {
            TimeBillingTaskId = timeBillingTaskId;
            Year = year;
            Month = month;
        }

        public int TimeBillingTaskId { get; }

        public int Year { get; }

        public int Month { get; }

        public bool Equals(TimeBillingTaskRegistersKey other)
        {
            return other != null && TimeBillingTaskId == other.TimeBillingTaskId && Year == other.Year && Month == other.Month;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as TimeBillingTaskRegistersKey);
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(TimeBillingTaskId, Year, Month);
        }
    }
}
