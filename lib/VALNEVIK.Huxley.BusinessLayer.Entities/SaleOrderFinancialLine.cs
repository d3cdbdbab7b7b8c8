using System.ComponentModel.DataAnnotations.Schema;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.API.OrderQuotes;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// A sale order line that carries an amount and its tax; the order it belongs to is its parent.
    /// </summary>
    public abstract class SaleOrderFinancialLine : EntityBase, ISAPISaleOrderFinancialLine
    {
        [NotMapped]
        public IAggregateRoot Parent { get; set; }

        [NotMapped]
        public ITaxTransaction TaxTransaction { get; set; }

        public bool IsTaxBasePrice { get; set; }

        public string Description { get; set; }
    }
}
