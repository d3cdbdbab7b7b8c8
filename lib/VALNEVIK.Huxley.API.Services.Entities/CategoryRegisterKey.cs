/*
 * Composite key of four integers whose equality and hash cover all four values, so separately
 * built keys with the same values match as dictionary or set keys. The setters are private and
 * only the constructor sets them, so a key never changes after construction.
 */
using System;

namespace VALNEVIK.Huxley.API.Services.Entities
{
    /// <summary>
    /// Finds one CategoryRegister record: CategoryId, AccountId, Year, Month.
    /// </summary>
    public sealed class CategoryRegisterKey : IEquatable<CategoryRegisterKey>
    {
        /// <summary>
        /// Stores the four arguments as given, with no range check on any of them.
        /// </summary>
        public CategoryRegisterKey(int categoryId, int accountId, int year, int month)
        {
            CategoryId = categoryId;
            AccountId = accountId;
            Year = year;
            Month = month;
        }

        public int CategoryId { get; private set; }

        public int AccountId { get; private set; }

        public int Year { get; private set; }

        public int Month { get; private set; }

        public bool Equals(CategoryRegisterKey other)
        {
            // For example, two separate keys built from (1, 2, 3, 4) are equal, but a key built
            // from (1, 2, 3, 5) is not.
            return other != null && CategoryId == other.CategoryId && AccountId == other.AccountId && Year == other.Year && Month == other.Month;
        }

        public override bool Equals(object obj)
        {
            // The as cast yields null for null or for any other type, so these compare unequal.
            return Equals(obj as CategoryRegisterKey);
        }

        public override int GetHashCode()
        {
            // System.HashCode is seeded per process, so these hash values must not be stored or
            // compared across runs.
            return HashCode.Combine(CategoryId, AccountId, Year, Month);
        }
    }
}
