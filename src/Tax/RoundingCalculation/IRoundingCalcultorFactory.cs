/*
 * Declares a factory, internal by default, that picks a rounding calculator by type name.
 */
namespace VALNEVIK.Huxley.Services.Tax.RoundingCalculation
{
	interface IRoundingCalcultorFactory
	{
		IRoundingCalculator GetCalculator(string typeName);		
	}
}
