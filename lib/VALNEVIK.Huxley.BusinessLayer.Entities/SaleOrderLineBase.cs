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
    /// A line of a SaleOrder (the table of every kind of line); its place on the SaleOrder is LineOrder.
    /// </summary>
    public abstract class SaleOrderLineBase : EntityBase, ISaleOrderLineBase, ISAPISaleLineProjection
    {
        public int SaleOrderId { get; set; }

        public int LineOrder { get; set; }

        public string Description { get; set; }

        public virtual SaleOrderLineBase DuplicateLine()
        {
            var copy = (SaleOrderLineBase)Duplicate();
            copy.SaleOrderId = 0;
            return copy;
        }

        /// <summary>
        /// The order the line is on.
        /// </summary>
        public SaleOrder SaleOrder { get; set; }
    }
}
