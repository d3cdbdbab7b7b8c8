/*
 * Describes a template for purchase orders: its lines (header, description-only or freight, all
 * under one base), total Amount, card, category, shipping method, and whether line amounts include
 * tax.
 */
using System;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.Lines;

namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// A template that PurchaseOrder transactions are made from.
    /// </summary>
    public interface IPurchaseOrderTemplate : IBusinessEventTemplate
    {
        IMutableAmount Amount { get; }

        IList<IPurchaseOrderLineTemplateBase> Lines { get; }

        int? CardId { get; set; }

        int? CategoryId { get; set; }

        int? ShippingMethodId { get; set; }

        bool TaxInclusiveAmounts { get; set; }
    }
}
