/*
 * Holds an account's current balance, in local currency and, when ForeignCurrencyId is set, in
 * that currency too; Clone returns a copy typed by the service interface.
 */
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    public class AccountBalance : EntityBase, ISAPIAccountBalance
    {
        public int AccountId { get; set; }

        public decimal CurrentBalance { get; set; }

        public int? ForeignCurrencyId { get; set; }

        public ISAPIAccountBalance Clone()
        {
            return CloneAs<ISAPIAccountBalance>();
        }

        public decimal CurrentBalanceForeign { get; set; }
    }
}
