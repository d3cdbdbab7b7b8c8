using System;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.Enums;

namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// A purchase order.
    /// </summary>
    public interface IPurchaseOrder : IOrderVoucher<IPurchaseOrderLineBase>
    {
        string Memo { get; set; }

        int? SourceTemplateId { get; set; }

        bool IsForeignPurchase { get; }
    }
}
