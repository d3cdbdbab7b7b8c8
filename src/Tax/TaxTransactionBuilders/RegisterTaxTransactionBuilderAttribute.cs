/*
 * Tags a tax transaction builder class with the name the builder factory uses to find it.
 */
using VALNEVIK.Huxley.Services.Tax.Factories;

namespace VALNEVIK.Huxley.Services.Tax.TaxTransactionBuilders
{
    public class RegisterTaxTransactionBuilderAttribute : RegisterFactoryAttribute
    {
        public RegisterTaxTransactionBuilderAttribute(string builderType)
            : base(builderType)
        { }
    }
}
