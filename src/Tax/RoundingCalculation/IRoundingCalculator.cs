/*
 * Declares a calculator that rounds a decimal amount.
 */
namespace VALNEVIK.Huxley.Services.Tax.RoundingCalculation
{
	public interface IRoundingCalculator
	{
		decimal Round(decimal amount);
	}
}
