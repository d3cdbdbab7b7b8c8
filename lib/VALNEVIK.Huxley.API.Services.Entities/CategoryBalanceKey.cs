/*
 * Composite key of a category id and an account id, for equality tests and hashed collections.
 * Both values are set only in the constructor, so a stored key keeps its hash.
 */
using System;

namespace VALNEVIK.Huxley.API.Services.Entities
{
    /// <summary>
    /// Finds one CategoryBalance record: CategoryId, AccountId.
    /// </summary>
    public sealed class CategoryBalanceKey : IEquatable<CategoryBalanceKey>
    {
        public CategoryBalanceKey(int categoryId, int accountId)
        {
            CategoryId = categoryId;
            AccountId = accountId;
        }

        public int CategoryId { get; private set; }

        public int AccountId { get; private set; }

        public bool Equals(CategoryBalanceKey other)
        {
            // Fields are matched by position, so (4, 9) does not equal (9, 4); null gives false.
            return other != null && CategoryId == other.CategoryId && AccountId == other.AccountId;
        }

        public override bool Equals(object obj)
        {
            // The as cast yields null for any other type, which the typed Equals treats as not
            // equal.
            return Equals(obj as CategoryBalanceKey);
        }

        public override int GetHashCode()
        {
            // Hashes the same two fields that Equals compares, so equal keys always hash alike.
            return HashCode.Combine(CategoryId, AccountId);
        }
    }
}
