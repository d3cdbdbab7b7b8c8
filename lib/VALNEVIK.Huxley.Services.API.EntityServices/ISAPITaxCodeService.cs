/*
 * Extends the tax code services with session-scoped queries. These resolve a code's type, list the
 * codes for a card and fetch the linked collected and paid accounts. They also check whether a
 * code is valid for sales or purchases, and test where a code or account is referenced, for
 * example before a change or removal. Most checks take an id and return only a yes or no.
 */
using System;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.Services.API.EntityServices
{
    public interface ISAPITaxCodeService : IIntTaxCodeService, ISAPIBusinessObjectService<ITaxCode>
    {
        /// <summary>
        /// Returns only the type of the code with this id, not the whole entity.
        /// </summary>
        TaxCodeType GetTaxCodeTypeByTaxCodeId(IDataSession ds, int taxCodeId);

        IEnumerable<ITaxCode> GetTaxCodesByCard(IDataSession ds, int cardId);

        /// <summary>
        /// This check and the next one are a pair: one tests collected-tax accounts, the other
        /// paid-tax accounts, both by account id.
        /// </summary>
        bool HasTaxCodeCollectedAccountReferencedByAccountId(IDataSession ds, int accountId);

        bool HasTaxCodePaidAccountReferencedByAccountId(IDataSession ds, int accountId);

        /// <summary>
        /// The four methods that follow fetch the collected or paid account links, each either by
        /// account id or by tax code id.
        /// </summary>
        IEnumerable<ISAPITaxCodeCollectedAccount> GetTaxCodeCollectedAccountsByAccountId(IDataSession ds, int accountId);

        IEnumerable<ISAPITaxCodeCollectedAccount> GetTaxCodeCollectedAccountsByTaxCodeId(IDataSession ds, int taxCodeId);

        IEnumerable<ISAPITaxCodePaidAccount> GetTaxCodePaidAccountsByAccountId(IDataSession ds, int accountId);

        IEnumerable<ISAPITaxCodePaidAccount> GetTaxCodePaidAccountsByTaxCodeId(IDataSession ds, int taxCodeId);

        /// <summary>
        /// This check and the purchase check below take the tax code entity, not an id.
        /// </summary>
        bool IsValidSaleTaxCode(IDataSession ds, ITaxCode taxCode);

        bool IsValidPurchaseTaxCode(IDataSession ds, ITaxCode taxCode);

        /// <summary>
        /// The name covers two conditions: the code is used on a consolidated code, and that
        /// consolidated code is used on a transaction.
        /// </summary>
        bool IsTaxCodeUsedOnConsolidatedAndConsolidatedUsedOnTransaction(IDataSession ds, int taxCodeId);

        bool IsTaxCodeUsedOnCustomer(IDataSession ds, int taxCodeId);

        bool IsTaxCodeUsedOnCustomerFrieght(IDataSession ds, int taxCodeId);

        bool IsTaxCodeUsedOnVendor(IDataSession ds, int taxCodeId);

        bool IsTaxCodeUsedOnVendorFreight(IDataSession ds, int taxCodeId);

        /// <summary>
        /// Returns the service-side item entities that refer to this tax code.
        /// </summary>
        IEnumerable<ISAPIItem> GetItemsByTaxCodeId(IDataSession ds, int taxCodeId);

        bool IsTaxCodeUsedOnItemSellCode(IDataSession ds, int taxCodeId);

        bool IsTaxCodeUsedOnItemBuyCode(IDataSession ds, int taxCodeId);

        bool IsTaxCodeUsedOnTransaction(IDataSession ds, int taxCodeId);

        /// <summary>
        /// Checks, by tax code id, whether a linked template exists.
        /// </summary>
        bool HasLinkedTemplate(IDataSession ds, int taxCodeId);
    }
}
