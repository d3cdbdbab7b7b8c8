using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.Services.API.Entities
{
    public interface ISAPIItemRegister : IItemRegister, ICloneable<ISAPIItemRegister>
    {
        /// <summary>The units bought in the month.</summary>
        decimal? PurchaseUnits { get; set; }

        /// <summary>What the units bought in the month cost, net of tax.</summary>
        decimal? PurchaseAmount { get; set; }

        decimal? CostOfSales { get; set; }

    }
}
