/*
 * A composite key for one item register record, with value equality over item id, year and month.
 * Its properties are set only in the constructor, so a key keeps its hash while it sits in a
 * dictionary or set.
 */
using System;

namespace VALNEVIK.Huxley.API.Services.Entities
{
    /// <summary>
    /// Finds one ItemRegister record: ItemId, Year, Month.
    /// </summary>
    public sealed class ItemRegisterKey : IEquatable<ItemRegisterKey>
    {
        public ItemRegisterKey(int itemId, int year, int month)
        {
            ItemId = itemId;
            Year = year;
            Month = month;
        }

        public int ItemId { get; private set; }

        public int Year { get; private set; }

        public int Month { get; private set; }

        public bool Equals(ItemRegisterKey other)
        {
            // A null argument yields false. The ints are compared with no range check, so a month
            // of 0 or 13 still forms a distinct key.
            return other != null && ItemId == other.ItemId && Year == other.Year && Month == other.Month;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as ItemRegisterKey);
        }

        public override int GetHashCode()
        {
            // HashCode.Combine is seeded per process, so this value must not be stored or compared
            // across runs.
            return HashCode.Combine(ItemId, Year, Month);
        }
    }
}
