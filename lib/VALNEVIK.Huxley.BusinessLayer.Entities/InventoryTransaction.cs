using System;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    public class InventoryTransaction : EntityBase, ISAPIInventoryTransaction
    {
        public int ItemId { get; set; }

        public int? LocationId { get; set; }

        public DateTime Date { get; set; }

        public double Quantity { get; set; }

        /// <summary>The value the units add to (or take from) the stock.</summary>
        public decimal Amount { get; set; }

        public ISAPIInventoryTransaction Clone()
        {
            return CloneAs<ISAPIInventoryTransaction>();
        }
    }
}
