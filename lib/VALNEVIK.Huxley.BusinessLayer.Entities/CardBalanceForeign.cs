/*
 * Holds a card's current balance in one foreign currency, in both local and foreign amounts,
 * together with its conversion opening balance; Clone returns a copy through CloneAs.
 */
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    public class CardBalanceForeign : EntityBase, ISAPICardBalanceForeign
    {
        public int CardId { get; set; }

        public int ForeignCurrencyId { get; set; }

        public decimal CurrentBalanceLocal { get; set; }

        public decimal CurrentBalanceForeign { get; set; }

        public decimal ConversionOpeningBalanceForeign { get; set; }

        public ISAPICardBalanceForeign Clone()
        {
            return CloneAs<ISAPICardBalanceForeign>();
        }
    }
}
