/*
 * A composite key for one job register record, with value equality over job id, account id, year
 * and month. Equals and GetHashCode use the same four fields. Properties are set only in the
 * constructor.
 */
using System;

namespace VALNEVIK.Huxley.API.Services.Entities
{
    /// <summary>
    /// Finds one JobRegister record: JobId, AccountId, Year, Month.
    /// </summary>
    public sealed class JobRegisterKey : IEquatable<JobRegisterKey>
    {
        public JobRegisterKey(int jobId, int accountId, int year, int month)
        {
            JobId = jobId;
            AccountId = accountId;
            Year = year;
            Month = month;
        }

        public int JobId { get; private set; }

        public int AccountId { get; private set; }

        public int Year { get; private set; }

        public int Month { get; private set; }

        public bool Equals(JobRegisterKey other)
        {
            // Every one of the four fields must match. Null yields false, and month values are not
            // range-checked.
            return other != null && JobId == other.JobId && AccountId == other.AccountId && Year == other.Year && Month == other.Month;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as JobRegisterKey);
        }

        public override int GetHashCode()
        {
            // HashCode.Combine is seeded per process, so the hash must not be persisted.
            return HashCode.Combine(JobId, AccountId, Year, Month);
        }
    }
}
