/*
 * Service-side account balance that adds a settable account id, current balance and optional
 * foreign currency, and can be cloned.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.Services.API.Entities
{
    public interface ISAPIAccountBalance : IAccountBalance, ICloneable<ISAPIAccountBalance>
    {
        int AccountId { get; set; }

        decimal CurrentBalance { get; set; }

        int? ForeignCurrencyId { get; set; }
    }
}
