namespace VALNEVIK.Huxley.Services.Tax.TaxCalculation
{
    /// <summary>
    /// Proportional Tax Calculator
    /// </summary>
    public abstract class BaseTaxCalculator : IProportionalTaxCalculator, ITaxCalculator
    {
        /// <summary>
        /// Gets the <see cref="BaseTaxCalculator"/> with the specified rate.
        /// </summary>
        /// <value>
        /// The rate.
        /// </value>
        public decimal Rate { get; set; }

        /// <summary>
        /// Gets the <see cref="BaseTaxCalculator"/> with the specified threshold.
        /// </summary>
        /// <value>
        /// The threshold.
        /// </value>
        public decimal Threshold { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="BaseTaxCalculator" /> class.
        /// </summary>
        /// <param name="rate">The rate.</param>
        /// <param name="taxExclusiveThreshold">The tax exclusive threshold.</param>
        protected BaseTaxCalculator(decimal rate, decimal taxExclusiveThreshold)
        {
            // Rate is a fraction, not a percentage. Every caller shown divides the code's rate by
            // 100 first, so 10 becomes 0.10.
            Rate = rate;
            // Threshold is a tax-exclusive amount. ProportionalCalculator taxes only the part
            // beyond it, and callers pass 0 to tax the whole amount.
            Threshold = taxExclusiveThreshold;
        }

        /// <summary>
        /// Calculates the tax amount.
        /// </summary>
        /// <param name="taxExclusiveAmount">The TaxFree amount.</param>
        /// <returns></returns>
        public abstract decimal CalculateTax(decimal taxExclusiveAmount);

        /// <summary>
        /// Gets the tax amount from an inclusive amount.
        /// </summary>
        /// <param name="taxInclusiveAmount">The TaxInc amount.</param>
        /// <returns></returns>
        public abstract decimal GetTaxAmount(decimal taxInclusiveAmount);

        /// <summary>
        /// Gets the tax exclusive amount.
        /// </summary>
        /// <param name="taxInclusiveAmount">The TaxInc amount.</param>
        /// <returns></returns>
        public abstract decimal GetTaxExclusiveAmount(decimal taxInclusiveAmount);
    }
}
