/*
 * A purchase order template line that carries an account, a job, a tax code and a net amount.
 * Amount exposes LineAmount as an IMutableAmount, and the foreign amount is kept apart and not
 * derived from it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.BusinessLayer.API;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.Templates;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// A line of a PurchaseOrder template with an amount, an account, a job and a tax code.
    /// </summary>
    public class PurchaseOrderFinancialLineTemplate : PurchaseOrderLineTemplateBase, IPurchaseOrderFinancialLineTemplate, VALNEVIK.Huxley.BusinessLayer.API.IFinanceLine
    {
        public int? AccountId { get; set; }

        public int? JobId { get; set; }

        public int? TaxCodeId { get; set; }

        /// <summary>
        /// The stored amount; reads and writes through Amount land here.
        /// </summary>
        public decimal LineAmount { get; set; }

        [NotMapped]
        public IMutableAmount Amount => new MutableAmount(() => LineAmount, v => LineAmount = v);

        /// <summary>
        /// Set on its own; nothing here converts it from LineAmount.
        /// </summary>
        public decimal? AmountForeign { get; set; }
    }
}
