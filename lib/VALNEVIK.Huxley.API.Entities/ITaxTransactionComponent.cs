using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// The tax of one tax code within a tax transaction: the tax, the amount it was calculated on (basis),
    /// in local currency and in the transaction's foreign currency.
    /// </summary>
    public interface ITaxTransactionComponent : IDomainObject
    {
        int Id { get; }

        int TaxCodeId { get; set; }

        int? AccountId { get; set; }

        IMutableAmount Amount { get; }

        decimal AmountForeign { get; set; }

        IMutableAmount TaxBasisAmount { get; }

        decimal TaxBasisAmountForeign { get; set; }

        double Rate { get; set; }

        IMutableAmount Threshold { get; }
    }
}
