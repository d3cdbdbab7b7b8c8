/*
 * Composite key of a card id, a year and a MonthsOfYear month, for equality tests and hashed
 * collections. The values are set only in the constructor, so a stored key keeps its hash.
 */
using System;
using VALNEVIK.Huxley.API.Enums;

namespace VALNEVIK.Huxley.API.Services.Entities
{
    /// <summary>
    /// Finds one CardRegister record: CardId, Year, Month.
    /// </summary>
    public sealed class CardRegisterKey : IEquatable<CardRegisterKey>
    {
        public CardRegisterKey(int cardId, int year, MonthsOfYear month)
        {
            CardId = cardId;
            Year = year;
            Month = month;
        }

        public int CardId { get; private set; }

        public int Year { get; private set; }

        public MonthsOfYear Month { get; private set; }

        public bool Equals(CardRegisterKey other)
        {
            // The month is compared as the enum value; e.g. card 5, year 3 with two different
            // months gives two different keys.
            return other != null && CardId == other.CardId && Year == other.Year && Month == other.Month;
        }

        public override bool Equals(object obj)
        {
            // The as cast yields null for any other type, which the typed Equals treats as not
            // equal.
            return Equals(obj as CardRegisterKey);
        }

        public override int GetHashCode()
        {
            // The enum month is hashed along with both ints, matching the fields that Equals
            // compares.
            return HashCode.Combine(CardId, Year, Month);
        }
    }
}
