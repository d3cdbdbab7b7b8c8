using VALNEVIK.Huxley.API.Core;
using System.Collections.Generic;

namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// The selling part of an item: its base price and its price levels by quantity.
    /// </summary>
    public interface ISoldItem : IDomainObject
    {
        decimal? BaseSellingPrice { get; set; }

        CalculateSalesTaxOn CalcSalesTaxOn { get; set; }

        int? TaxBasisPriceLevelId { get; set; }

        string SellingUnitOfMeasure { get; set; }

        double? NumberItemsPerSellingUnit { get; set; }

        int? SellTaxCodeId { get; set; }

        ICollection<ISoldItemPriceMatrixLine> PriceMatrix { get; }
    }
}
