namespace VALNEVIK.Huxley.Services.Tax.RoundingCalculation
{
    /// <summary>
    /// Delegates to RoundingUtility.Truncate at zero decimal places. The name "Truncate" is the
    /// lookup key.
    /// </summary>
    [RegisterRoundingCalculator("Truncate")]
    public class TruncateRoundingCalculator : IRoundingCalculator
    {
        /// <summary>
        /// Truncates the Given Number to nearest 1.00.
        /// </summary>
        /// <param name="amount">value to be truncate</param>
        /// <returns>Truncated amount</returns>
        public decimal Round(decimal amount)
        {
            const int TruncateDecimalPlaces = 0;
            return VALNEVIK.Huxley.Utilities.RoundingUtility.Truncate(amount, TruncateDecimalPlaces);
        }
    }
}
