/*
 * Declares the tax code service on top of the generic ITaxCode business-object service. It
 * provides several lookups (default code, by code string, by card id, by an id array) and a group
 * of boolean checks on whether a tax code id is in use on default customer or vendor terms, their
 * freight settings, or any transaction.
 */
using VALNEVIK.Huxley.ValidationFramework;
using System;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.API.Services.Entities
{
    public interface ITaxCodeService : IBusinessObjectService<ITaxCode>
    {
        ITaxCode GetDefaultTaxCode();

        ITaxCode GetTaxCodeByCode(string taxCode);

        IEnumerable<ITaxCode> GetTaxCodesByCard(int cardId);

        IEnumerable<ITaxCode> GetTaxCodesByIds(int[] taxCodeIds);

        /// <summary>
        /// Has the (object, BusinessRuleArgs) to bool shape of a rule for the ValidationFramework
        /// imported above.
        /// </summary>
        bool WTestTaxPaidAccountNotAllowed(object businessObject, BusinessRuleArgs e);

        bool IsTaxCodeUsedOnDefaultCustomerTerm(int taxCodeId);

        bool IsTaxCodeUsedOnDefaultCustomerTermFreight(int taxCodeId);

        bool IsTaxCodeUsedOnDefaultVendorTermFreight(int taxCodeId);

        bool IsTaxCodeUsedOnDefaultVendorTerm(int taxCodeId);

        bool IsTaxCodeUsedOnTransaction(int taxCodeId);

        /// <summary>
        /// Takes a flag and yields ISAPITaxCode rather than ITaxCode.
        /// </summary>
        IEnumerable<ISAPITaxCode> GetAllItems(bool attachToContext);
    }
}
