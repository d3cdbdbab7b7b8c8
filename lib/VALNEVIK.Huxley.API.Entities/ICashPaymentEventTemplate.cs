/*
 * Declares what a cash payment template holds beyond the base template: a get-only amount, a list
 * of line templates, a tax-inclusive flag, and optional account and card ids.
 */
using System;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.Lines;

namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// A template that CashPaymentEvent transactions are made from.
    /// </summary>
    public interface ICashPaymentEventTemplate : IBusinessEventTemplate
    {
        IMutableAmount Amount { get; }

        IList<ICashPaymentEventLineTemplate> Lines { get; }

        bool TaxInclusiveAmounts { get; set; }

        /// <summary>
        /// Null when the template names no account.
        /// </summary>
        int? AccountId { get; set; }

        int? CardId { get; set; }
    }
}
