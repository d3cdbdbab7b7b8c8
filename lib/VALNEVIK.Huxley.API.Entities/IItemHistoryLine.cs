using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// What of an item was sold and bought in one period of a financial year (history kept before the file).
    /// </summary>
    public interface IItemHistoryLine : IDomainObject
    {
        int ItemId { get; }

        bool IsNew { get; }

        int HistoryYear { get; set; }

        int HistoryPeriod { get; set; }

        double? SoldUnits { get; set; }

        decimal? SoldAmount { get; set; }

        double? BoughtUnits { get; set; }

        decimal? PurchaseAmount { get; set; }
    }
}
