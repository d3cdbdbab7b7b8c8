/*
 * Creates rounding calculators by registered name, using the base factory's attribute-keyed type
 * map and building the chosen type through its public parameterless constructor.
 */
using System;
using System.Linq;
using System.Reflection;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.Services.Tax.Factories;


namespace VALNEVIK.Huxley.Services.Tax.RoundingCalculation
{
    internal class RoundingCalculatorFactory : BaseFactory<RegisterRoundingCalculatorAttribute>
                                               , IRoundingCalcultorFactory
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public RoundingCalculatorFactory() :
            base(typeof(IRoundingCalculator))
        { }

        /// <summary>
        /// Creates the instance.
        /// </summary>
        /// <param name="builderTypeToCreate">The type to create.</param>
        private static IRoundingCalculator CreateInstance(Type builderTypeToCreate)
        {
            // Only a public constructor without parameters qualifies; a calculator type lacking
            // one raises the same missing-calculator error as an unknown name.
            foreach (ConstructorInfo constructor in builderTypeToCreate.GetConstructors())
            {
                if (constructor.GetParameters().Count() == 0)
                    return constructor.Invoke(null) as IRoundingCalculator;
            }

            throw new HuxleyApplicationException(ExceptionCodes.RoundingCalculatorMissing);
        }

        /// <summary>
        /// Gets the calculator.
        /// </summary>
        /// <param name="typeName">Name of the type.</param>
        public IRoundingCalculator GetCalculator(string typeName)
        {
            // Each call builds a fresh calculator; a name absent from BuildTypes raises
            // RoundingCalculatorMissing.
            if (BuildTypes.ContainsKey(typeName))
                return CreateInstance(BuildTypes[typeName]);

            throw new HuxleyApplicationException(ExceptionCodes.RoundingCalculatorMissing);
        }
    }
}
