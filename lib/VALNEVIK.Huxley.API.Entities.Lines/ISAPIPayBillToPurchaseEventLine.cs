namespace VALNEVIK.Huxley.API.Entities.Lines
{
    /// <summary>
    /// The service side of a bill payment line that pays a purchase (bill).
    /// </summary>
    public interface ISAPIPayBillToPurchaseEventLine : IPayBillToPurchaseEventLine, VALNEVIK.Huxley.Services.API.Events.ISAPIPayBillEventLineBase
    {
        /// <summary>The line's amount when it was read from the company file.</summary>
        decimal FirstLoadedLineAmount { get; }
    }
}
