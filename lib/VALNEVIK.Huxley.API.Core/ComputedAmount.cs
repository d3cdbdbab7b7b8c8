using System;

namespace VALNEVIK.Huxley.API.Core
{
    /// <summary>
    /// An amount worked out from other values each time it is read (in local currency).
    /// </summary>
    public class ComputedAmount : IAmount
    {
        private readonly Func<decimal> _compute;

        public ComputedAmount(Func<decimal> compute)
        {
            _compute = compute;
        }

        public decimal Value => _compute();

        public decimal ValueInLocalCurrency => _compute();
    }
}
