/*
 * Holds the defaults that sale quotes made from the template start with: customer card, category,
 * shipping method, referral source and salesperson. It also records whether line amounts include
 * tax, and holds the ordered template lines and an amount.
 */
using System;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.Lines;

namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// A template that SaleQuote transactions are made from.
    /// </summary>
    public interface ISaleQuoteTemplate : IBusinessEventTemplate
    {
        IMutableAmount Amount { get; }

        IList<ISaleQuoteLineTemplateBase> Lines { get; }

        int? CardId { get; set; }

        int? CategoryId { get; set; }

        int? ShippingMethodId { get; set; }

        bool TaxInclusiveAmounts { get; set; }

        int? ReferralSourceId { get; set; }

        int? SalesPersonId { get; set; }
    }
}
