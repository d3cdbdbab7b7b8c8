/*
 * Composite key of an account id, a year and a month, for equality tests and hashed collections.
 * All three values are set only in the constructor, so the hash of a key stays stable while the
 * key is stored.
 */
using System;

namespace VALNEVIK.Huxley.API.Services.Entities
{
    /// <summary>
    /// Finds one AccountRegister record: AccountId, Year, Month.
    /// </summary>
    public sealed class AccountRegisterKey : IEquatable<AccountRegisterKey>
    {
        public AccountRegisterKey(int accountId, int year, int month)
        {
            AccountId = accountId;
            Year = year;
            Month = month;
        }

        public int AccountId { get; private set; }

        public int Year { get; private set; }

        public int Month { get; private set; }

        public bool Equals(AccountRegisterKey other)
        {
            // Every field must match; e.g. (7, 3, 2) equals (7, 3, 2) but not (7, 3, 5), and null
            // gives false.
            return other != null && AccountId == other.AccountId && Year == other.Year && Month == other.Month;
        }

        public override bool Equals(object obj)
        {
            // A non-AccountRegisterKey becomes null through the as cast and so compares false.
            return Equals(obj as AccountRegisterKey);
        }

        public override int GetHashCode()
        {
            // Combines the same three fields that Equals compares, which keeps equal keys on equal
            // hashes.
            return HashCode.Combine(AccountId, Year, Month);
        }
    }
}
