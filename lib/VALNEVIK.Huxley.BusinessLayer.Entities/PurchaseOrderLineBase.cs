using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.OrderQuotes;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// A line of a PurchaseOrder (the table of every kind of line); its place on the PurchaseOrder is LineOrder.
    /// </summary>
    public abstract class PurchaseOrderLineBase : EntityBase, IPurchaseOrderLineBase, ISAPISaleLineProjection
    {
        public int PurchaseOrderId { get; set; }

        public int LineOrder { get; set; }

        public string Description { get; set; }

        public virtual PurchaseOrderLineBase DuplicateLine()
        {
            var copy = (PurchaseOrderLineBase)Duplicate();
            copy.PurchaseOrderId = 0;
            return copy;
        }
    }
}
