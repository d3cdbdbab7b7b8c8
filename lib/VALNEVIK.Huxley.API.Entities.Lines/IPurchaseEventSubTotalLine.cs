namespace VALNEVIK.Huxley.API.Entities.Lines
{
    /// <summary>A subtotal line of a purchase (no amount of its own).</summary>
    public interface IPurchaseEventSubTotalLine : IPurchaseEventLineBase
    {
    }
}
