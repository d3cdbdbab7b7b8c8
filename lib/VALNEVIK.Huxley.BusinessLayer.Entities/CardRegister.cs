using System.ComponentModel.DataAnnotations.Schema;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>A card's activity and adjustment in one month.</summary>
    public class CardRegister : EntityBase, ISAPICardRegister
    {
        public CardRegister()
        {
        }

        public CardRegister(CardRegisterKey key)
        {
            CardId = key.CardId;
            Year = key.Year;
            Month = key.Month;
        }

        public MonthsOfYear Month { get; set; }

        public int Year { get; set; }

        public int CardId { get; set; }

        public decimal Activity { get; set; }

        public decimal Adjustment { get; set; }

        [NotMapped]
        public IDecimalRegister Register =>
            new DecimalRegister(() => Activity, v => Activity = v, () => Adjustment, v => Adjustment = v);

        public CardRegisterKey GetKey()
        {
            return new CardRegisterKey(CardId, Year, Month);
        }

        public ISAPICardRegister Clone()
        {
            return CloneAs<ISAPICardRegister>();
        }
    }
}
