using System.ComponentModel.DataAnnotations.Schema;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.BusinessLayer.API;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// A sale event line that carries an amount and its tax; the event it belongs to is its parent.
    /// </summary>
    public abstract class SaleEventFinancialLine : SaleEventLineBase, ISAPISaleEventFinancialLine, IDescriptionLine
    {
        [NotMapped]
        public IAggregateRoot Parent { get; set; }

        public bool IsTaxBasePrice { get; set; }
    }
}
