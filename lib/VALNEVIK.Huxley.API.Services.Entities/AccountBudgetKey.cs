/*
 * Composite key of an account id and a year, for equality tests and hashed collections. Both
 * values are set only in the constructor, so the hash of a key never changes while the key sits in
 * a dictionary.
 */
using System;

namespace VALNEVIK.Huxley.API.Services.Entities
{
    /// <summary>
    /// Finds one AccountBudget record: AccountId, Year.
    /// </summary>
    public sealed class AccountBudgetKey : IEquatable<AccountBudgetKey>
    {
        public AccountBudgetKey(int accountId, int year)
        {
            AccountId = accountId;
            Year = year;
        }

        public int AccountId { get; private set; }

        public int Year { get; private set; }

        public bool Equals(AccountBudgetKey other)
        {
            // False for null; e.g. (7, 3) equals (7, 3) but not (7, 4).
            return other != null && AccountId == other.AccountId && Year == other.Year;
        }

        public override bool Equals(object obj)
        {
            // The as cast turns anything that is not an AccountBudgetKey into null, so the call
            // returns false.
            return Equals(obj as AccountBudgetKey);
        }

        public override int GetHashCode()
        {
            // Uses the same two fields as Equals, so keys that are equal always have equal hashes.
            return HashCode.Combine(AccountId, Year);
        }
    }
}
