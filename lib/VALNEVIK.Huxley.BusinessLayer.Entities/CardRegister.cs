using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    public class CardRegister : EntityBase, ISAPICardRegister
    {
        public MonthsOfYear Month { get; set; }

        public int Year { get; set; }

        public int CardId { get; set; }

        public ISAPICardRegister Clone()
        {
            return CloneAs<ISAPICardRegister>();
        }
    }
}
