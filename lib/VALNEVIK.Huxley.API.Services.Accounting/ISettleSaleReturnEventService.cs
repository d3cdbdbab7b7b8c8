using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.Services.Core;

namespace VALNEVIK.Huxley.API.Services.Accounting
{
    /// <summary>
    /// The events that settle customer credits against invoices and sale orders.
    /// </summary>
    public interface ISettleSaleReturnEventService : IEventService<ISettleSaleReturnEvent>
    {
        /// <summary>A new settlement of the credit (a sale with a negative balance).</summary>
        ISettleSaleReturnEvent GetNewItem(ISaleEvent source);

        ISettleSaleReturnToSaleEventLine GetNewSaleEventLine();

        ISettleSaleReturnToSaleOrderLine GetNewSaleOrderLine();

        ISettleSaleReturnEvent GetReversal(ISettleSaleReturnEvent originalEvent);

        string GetNextEventId();
    }
}
