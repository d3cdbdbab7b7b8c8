/*
 * Declares what a cash receipt template holds: bank payment details, a get-only amount, its line
 * templates, a tax-inclusive flag and an optional account id, but no card id.
 */
using VALNEVIK.Huxley.API.ValueObjects;
using System;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.Lines;

namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// A template that CashReceiptEvent transactions are made from.
    /// </summary>
    public interface ICashReceiptEventTemplate : IBusinessEventTemplate
    {
        IBankPaymentDetails PaymentBankingDetails { get; set; }

        IMutableAmount Amount { get; }

        IList<ICashReceiptEventLineTemplate> Lines { get; }

        bool TaxInclusiveAmounts { get; set; }

        int? AccountId { get; set; }
    }
}
