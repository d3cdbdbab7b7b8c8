using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    public class CardRegister : EntityBase, ISAPICardRegister
    {
        public MonthsOfYear Month { get; set; }

        public int Year { get; set; }

        public int CardId { get; set; }

        public decimal Activity { get; set; }

        public decimal Adjustment { get; set; }

        [System.ComponentModel.DataAnnotations.Schema.NotMapped]
        public VALNEVIK.Huxley.API.Entities.IDecimalRegister Register =>
            new DecimalRegister(() => Activity, v => Activity = v, () => Adjustment, v => Adjustment = v);

        public ISAPICardRegister Clone()
        {
            return CloneAs<ISAPICardRegister>();
        }
    }
}
