/*
 * An immutable key that pairs a financial year with an activity id. Equality and hashing both use
 * exactly these two fields, so the key works in dictionaries and sets.
 */
using System;

namespace VALNEVIK.Huxley.Services.API.TimeBilling
{
    /// <summary>
    /// Finds one activity history: the financial year and the activity.
    /// </summary>
    public sealed class TimeBillingTaskRegistersKey : IEquatable<TimeBillingTaskRegistersKey>
    {
        public TimeBillingTaskRegistersKey(int year, int timeBillingTaskId)
        {
            Year = year;
            TimeBillingTaskId = timeBillingTaskId;
        }

        public int Year { get; }

        public int TimeBillingTaskId { get; }

        public bool Equals(TimeBillingTaskRegistersKey other)
        {
            // A null other is unequal and both fields must match, so (5, 7) equals only (5, 7).
            return other != null && Year == other.Year && TimeBillingTaskId == other.TimeBillingTaskId;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as TimeBillingTaskRegistersKey);
        }

        public override int GetHashCode()
        {
            // Hashes the same two fields that Equals compares, so equal keys hash alike.
            return HashCode.Combine(Year, TimeBillingTaskId);
        }
    }
}
