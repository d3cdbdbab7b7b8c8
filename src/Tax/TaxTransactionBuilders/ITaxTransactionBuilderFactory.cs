/*
 * Returns a tax transaction builder chosen by a type name and company file.
 */
using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.Services.Tax.TaxTransactionBuilders
{
    internal interface ITaxTransactionBuilderFactory
    {
        ITaxTransactionBuilder GetBuilder(string typeName, ICompanyFile companyFile);
    }
}
