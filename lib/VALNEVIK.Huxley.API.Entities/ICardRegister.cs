/*
 * Holds a card's register for one month of a year, with the month as a MonthsOfYear value rather
 * than a number; GetKey gives the record a CardRegisterKey.
 */
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities
{
    public interface ICardRegister : IAggregateRoot
    {
        int Id { get; }

        MonthsOfYear Month { get; set; }

        int Year { get; set; }

        int CardId { get; set; }

        /// <summary>The card's activity and adjustment of the month.</summary>
        IDecimalRegister Register { get; }

        VALNEVIK.Huxley.API.Services.Entities.CardRegisterKey GetKey();
    }
}
