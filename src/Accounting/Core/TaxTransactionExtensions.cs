using System.Collections.Generic;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.Services.Accounting.Core
{
    /// <summary>
    /// Resolves tax codes for transactions, with an optional caller-owned cache.
    /// </summary>
    public static class TaxTransactionExtensions
    {
        /// <summary>
        ///  Gets the tax code by tax code tax codeId
        /// </summary>
        /// <param name="taxTransaction"></param>
        /// <param name="companyFile"></param>
        /// <returns></returns>
        public static ISAPITaxCode GetTaxCodeByIdFromTransaction(this ITaxTransaction taxTransaction, ISAPICompanyFile companyFile)
        {
            return GetTaxCodeByIdFromTransaction(taxTransaction, companyFile, null);
        }

        /// <summary>
        ///  Gets the tax code by tax code tax id
        ///  Performance statement: While doing test conversion of 3.5 MB file of 100 inventory Items and 40 Transactions,
        ///  without adding this taxes dictionary there were around 13,429 calls to get TaxCode
        ///  after adding this all taxes are loaded once before conversion and only 1 call to get Taxcode is done. 
        ///  This results in saving of 2-3 seconds on conversion.
        /// </summary>
        /// <param name="taxTransaction"></param>
        /// <param name="companyFile"></param>
        /// <param name="taxes"></param>
        /// <returns></returns>
        public static ISAPITaxCode GetTaxCodeByIdFromTransaction(this ITaxTransaction taxTransaction, ISAPICompanyFile companyFile, IDictionary<int, ITaxCode> taxes)
        {
            // A null transaction gives null rather than an error.
            if (taxTransaction == null)
            {
                return null;
            }

            int taxCodeId = taxTransaction.TaxCodeId;
            ISAPITaxCode taxCode;
            ITaxCode taxCodeFromDictionary;

            // Cache hits skip the service. A cached code that is not an ISAPITaxCode comes back as
            // null.
            if (taxes != null && taxes.TryGetValue(taxCodeId, out taxCodeFromDictionary))
            {
                return taxCodeFromDictionary as ISAPITaxCode;
            }

            var service = companyFile.Application.CreateService<VALNEVIK.Huxley.API.Services.Entities.ITaxCodeService>(companyFile);
            if (service == null)
            {
                return null;
            }
            taxCode = service.GetItemById(taxCodeId) as ISAPITaxCode;
            // Only codes that were found are cached, so a missing id is looked up again on each
            // call.
            if (taxes != null && taxCode != null)
            {
                // Writes into the caller's dictionary, so it fills up across calls.
                taxes[taxCodeId] = taxCode;
            }

            return taxCode;
        }
    }
}
