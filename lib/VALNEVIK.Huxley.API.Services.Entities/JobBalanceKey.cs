/*
 * A composite key for one job balance record, with value equality over job id and account id.
 * Equals and GetHashCode use the same two fields, so equal keys always hash alike.
 */
using System;

namespace VALNEVIK.Huxley.API.Services.Entities
{
    /// <summary>
    /// Finds one JobBalance record: JobId, AccountId.
    /// </summary>
    public sealed class JobBalanceKey : IEquatable<JobBalanceKey>
    {
        public JobBalanceKey(int jobId, int accountId)
        {
            JobId = jobId;
            AccountId = accountId;
        }

        public int JobId { get; private set; }

        public int AccountId { get; private set; }

        public bool Equals(JobBalanceKey other)
        {
            // Null yields false. For example, (3, 7) and (7, 3) are different keys.
            return other != null && JobId == other.JobId && AccountId == other.AccountId;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as JobBalanceKey);
        }

        public override int GetHashCode()
        {
            // Seeded per process, so the hash is not stable across runs.
            return HashCode.Combine(JobId, AccountId);
        }
    }
}
