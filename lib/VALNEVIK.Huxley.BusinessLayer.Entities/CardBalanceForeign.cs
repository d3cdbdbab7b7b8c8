using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    public class CardBalanceForeign : EntityBase, ISAPICardBalanceForeign
    {
        public int CardId { get; set; }

        public int CurrencyId { get; set; }

        public decimal CurrentBalance { get; set; }

        public ISAPICardBalanceForeign Clone()
        {
            return CloneAs<ISAPICardBalanceForeign>();
        }
    }
}
