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
    /// A line of a PurchaseQuote (the table of every kind of line); its place on the PurchaseQuote is LineOrder.
    /// </summary>
    public abstract class PurchaseQuoteLineBase : EntityBase, IPurchaseQuoteLineBase, ISAPISaleLineProjection
    {
        public int PurchaseQuoteId { get; set; }

        public int LineOrder { get; set; }

        public string Description { get; set; }

        public virtual PurchaseQuoteLineBase DuplicateLine()
        {
            var copy = (PurchaseQuoteLineBase)Duplicate();
            copy.PurchaseQuoteId = 0;
            return copy;
        }
    }
}
