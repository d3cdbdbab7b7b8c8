namespace VALNEVIK.Huxley.Services.Tax.RoundingCalculation
{
    [RegisterRoundingCalculator("RoundMoney")]
    public class RoundMoneyCalculator : IRoundingCalculator
    {
        /// <summary>
        /// Two places, so the result keeps cents. This is the only shown calculator that does not
        /// round to whole units.
        /// </summary>
        private const int RoundMoneyDecimalPlaces = 2;

        /// <summary>
        /// Round the Given Number to 2 decimal points.
        /// </summary>
        /// <param name="amount">value to be rounded</param>
        /// <returns>Rounded amount</returns>
        public decimal Round(decimal amount)
        {
            return VALNEVIK.Huxley.Utilities.RoundingUtility.Round(amount, RoundMoneyDecimalPlaces);
        }
    }
}
