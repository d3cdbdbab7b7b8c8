namespace VALNEVIK.Huxley.API.Entities.Lines
{
    /// <summary>
    /// The service side of a bill payment line that pays a deposit on a purchase order.
    /// </summary>
    public interface ISAPIPayBillToPurchaseOrderLine : IPayBillToPurchaseOrderLine, VALNEVIK.Huxley.Services.API.Events.ISAPIPayBillEventLineBase
    {
        /// <summary>The line's amount when it was read from the company file.</summary>
        decimal FirstLoadedLineAmount { get; }
    }
}
