using System;
using System.Linq;
using System.Reflection;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.Services.Tax.Factories;

namespace VALNEVIK.Huxley.Services.Tax.TaxTransactionBuilders
{
    /// <summary>
    /// Factory that matches builder to type based off registered attributes on builders with builder names as the key
    /// </summary>
    internal class TaxTransactionBuilderFactory : BaseFactory<RegisterTaxTransactionBuilderAttribute>
        , ITaxTransactionBuilderFactory
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public TaxTransactionBuilderFactory() :
            base(typeof(ITaxTransactionBuilder))
        { }

        /// <summary>
        /// Gets the builder.
        /// </summary>
        /// <param name="typeName">Name of the type.</param>
        /// <param name="companyFile">The company file for Huxley.</param>
        /// <exception cref="HuxleyApplicationException">Invalid Builder Type</exception>
        public ITaxTransactionBuilder GetBuilder(string typeName, ICompanyFile companyFile)
        {
            // Names are matched case-sensitively. An unknown name throws
            // TaxTransactionBuilderMissing.
            if (BuildTypes.ContainsKey(typeName))
                return CreateInstance(BuildTypes[typeName], companyFile);

            throw new HuxleyApplicationException(ExceptionCodes.TaxTransactionBuilderMissing);
        }

        /// <summary>
        /// Creates the instance of a transaction builder.
        /// </summary>
        /// <param name="builderTypeToCreate">The builder type to create.</param>
        /// <param name="companyFile">The company file.</param>
        private static ITaxTransactionBuilder CreateInstance(Type builderTypeToCreate, ICompanyFile companyFile)
        {
            // A builder needs a public constructor taking exactly one ICompanyFile. Each call
            // creates a new builder.
            foreach (ConstructorInfo constructor in builderTypeToCreate.GetConstructors())
            {
                ParameterInfo[] paramInfo = constructor.GetParameters();
                // The parameter type must be ICompanyFile itself, so a constructor typed as a
                // derived interface is not matched.
                if (paramInfo.Count() == 1 && paramInfo[0].ParameterType == typeof(ICompanyFile))
                    return constructor.Invoke(new object[] { companyFile }) as ITaxTransactionBuilder;
            }

            throw new HuxleyApplicationException(ExceptionCodes.TaxTransactionBuilderMissing);
        }
    }
}
