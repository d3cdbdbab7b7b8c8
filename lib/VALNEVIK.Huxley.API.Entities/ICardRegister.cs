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
    }
}
