using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// A price of a sold item at one price level, from a quantity up.
    /// </summary>
    public interface ISoldItemPriceMatrixLine : IDomainObject
    {
        int PriceLevelId { get; set; }

        double Quantity { get; set; }

        decimal PriceForQuantity { get; set; }
    }
}
