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
    /// A line of a SaleQuote (the table of every kind of line); its place on the SaleQuote is LineOrder.
    /// </summary>
    public abstract class SaleQuoteLineBase : EntityBase, ISaleQuoteLineBase, ISAPISaleLineProjection
    {
        public int SaleQuoteId { get; set; }

        public int LineOrder { get; set; }

        public string Description { get; set; }

        public virtual SaleQuoteLineBase DuplicateLine()
        {
            var copy = (SaleQuoteLineBase)Duplicate();
            copy.SaleQuoteId = 0;
            return copy;
        }
    }
}
