/*
 * Holds an item's selling settings and its price matrix lines. AcceptOriginalValues copies the
 * selling unit and the items per unit into the Tracked properties. Those stay null until the call
 * and afterwards keep the copied values through later edits. PriceMatrix exposes PriceMatrixLines
 * through a new interface collection on each read.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// The selling part of an item, with its price matrix.
    /// </summary>
    public class SoldItem : EntityBase, ISAPISoldItem, IOriginalValueTracking
    {
        public int ItemId { get; set; }

        public decimal? BaseSellingPrice { get; set; }

        public CalculateSalesTaxOn CalcSalesTaxOn { get; set; }

        public int? TaxBasisPriceLevelId { get; set; }

        public string SellingUnitOfMeasure { get; set; }

        /// <summary>
        /// A new sold item starts at one item per selling unit; a value loaded from storage
        /// replaces it.
        /// </summary>
        public double? NumberItemsPerSellingUnit { get; set; } = 1;

        public int? SellTaxCodeId { get; set; }

        [IncludeWithParent]
        public List<SoldItemPriceMatrixLine> PriceMatrixLines { get; set; } = new List<SoldItemPriceMatrixLine>();

        [NotMapped]
        public string TrackedSellingUnitOfMeasure { get; private set; }

        [NotMapped]
        public double? TrackedNumberItemsPerSellingUnit { get; private set; }

        public void AcceptOriginalValues()
        {
            TrackedSellingUnitOfMeasure = SellingUnitOfMeasure;
            TrackedNumberItemsPerSellingUnit = NumberItemsPerSellingUnit;
        }

        /// <summary>
        /// Wraps PriceMatrixLines itself rather than a copy taken at the time of the read.
        /// </summary>
        ICollection<ISoldItemPriceMatrixLine> ISoldItem.PriceMatrix =>
            new InterfaceCollection<ISoldItemPriceMatrixLine, SoldItemPriceMatrixLine>(PriceMatrixLines);
    }
}
