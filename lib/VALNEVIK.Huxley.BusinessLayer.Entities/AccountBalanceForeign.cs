/*
 * Holds one account's balance in one foreign currency, together with the matching local-currency
 * amount.
 */
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    public class AccountBalanceForeign : EntityBase, ISAPIAccountBalanceForeign
    {
        public int AccountId { get; set; }

        public int ForeignCurrencyId { get; set; }

        public decimal CurrentBalanceLocal { get; set; }

        public decimal CurrentBalanceForeign { get; set; }
    }
}
