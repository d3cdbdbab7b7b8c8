/*
 * Marks a rounding calculator class with the name the rounding factory uses to look it up.
 */
using VALNEVIK.Huxley.Services.Tax.Factories;

namespace VALNEVIK.Huxley.Services.Tax.RoundingCalculation
{
    public class RegisterRoundingCalculatorAttribute : RegisterFactoryAttribute
    {
        public RegisterRoundingCalculatorAttribute(string calculatorType)
            : base(calculatorType)
        { }
    }
}
