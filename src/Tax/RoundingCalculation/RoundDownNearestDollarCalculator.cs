namespace VALNEVIK.Huxley.Services.Tax.RoundingCalculation
{
    /// <summary>
    /// Delegates to RoundingUtility.Round at zero decimal places, while the Truncate calculator
    /// uses RoundingUtility.Truncate instead.
    /// </summary>
    [RegisterRoundingCalculator("RoundDownNearestDollar")]
    public class RoundDownNearestDollarCalculator : IRoundingCalculator
    {
        /// <summary>
        /// Round the Given Number to the Nearest Dollar.
        /// </summary>
        /// <param name="amount">value to be rounded to Nearest Dollar</param>
        /// <returns>Rounded amount</returns>
        public decimal Round(decimal amount)
        {
            const int RoundDollarDecimalPlaces = 0;
            return VALNEVIK.Huxley.Utilities.RoundingUtility.Round(amount, RoundDollarDecimalPlaces);
        }
    }
}
