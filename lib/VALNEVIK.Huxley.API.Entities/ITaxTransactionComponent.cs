using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>One component of a tax transaction (the claimable, withheld, expensed or post-event part of a tax amount).</summary>
    public interface ITaxTransactionComponent
    {
        IMutableAmount Amount { get; }

        decimal AmountForeign { get; set; }
    }
}
