/*
 * Holds one account's figures for a month of a year: a register, a separate 13-period register,
 * and an optional unit count.
 */
using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities
{
    public interface IAccountRegister : IAggregateRoot
    {
        int Id { get; }

        int Month { get; set; }

        int Year { get; set; }

        int AccountId { get; set; }

        IDecimalRegister Register { get; }

        IDecimalRegister Register13Period { get; }

        decimal? UnitCount { get; set; }
    }
}
