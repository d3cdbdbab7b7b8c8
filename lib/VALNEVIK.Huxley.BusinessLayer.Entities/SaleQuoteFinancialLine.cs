using System.ComponentModel.DataAnnotations.Schema;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.API.OrderQuotes;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// A sale quote line that carries an amount and its tax; the quote it belongs to is its parent.
    /// </summary>
    public abstract class SaleQuoteFinancialLine : EntityBase, ISAPISaleQuoteFinancialLine
    {
        [NotMapped]
        public IAggregateRoot Parent { get; set; }

        [NotMapped]
        public ITaxTransaction TaxTransaction { get; set; }

        public bool IsTaxBasePrice { get; set; }

        public string Description { get; set; }
    }
}
