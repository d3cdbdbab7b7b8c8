namespace VALNEVIK.Huxley.API.Enums
{
    /// <summary>
    /// The ways a tax code's tax is worked out (a tax code's CalculationMethod names one; the tax transaction builders
    /// register under the same names).
    /// </summary>
    public static class TaxCodeCalculationMethod
    {
        public const string BasicProportional = "BasicProportional";

        public const string BasicConsolidated = "BasicConsolidated";

        public const string ConsolidatedPostEvent = "ConsolidatedPostEvent";

        /// <summary>
        /// Whether a foreign-currency transaction may use a tax code worked out this way: a consolidated code (tax made
        /// of other codes' components) may not.
        /// </summary>
        public static bool AllowedForForeignTransaction(string calculationMethod)
        {
            return calculationMethod != BasicConsolidated && calculationMethod != ConsolidatedPostEvent;
        }
    }
}
