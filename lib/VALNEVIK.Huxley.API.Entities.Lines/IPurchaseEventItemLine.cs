using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities.Lines
{
    /// <summary>An item line of a purchase: a number of units of an item at a unit price.</summary>
    public interface IPurchaseEventItemLine : IPurchaseEventFinancialLine, IVoucherItemLine
    {
        /// <summary>The cost of the units with their tax.</summary>
        IAmount TotalAmount { get; }
    }
}
