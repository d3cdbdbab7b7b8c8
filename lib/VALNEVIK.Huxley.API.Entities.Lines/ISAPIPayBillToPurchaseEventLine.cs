namespace VALNEVIK.Huxley.API.Entities.Lines
{
    /// <summary>The service side of a bill payment's line applied to a bill.</summary>
    public interface ISAPIPayBillToPurchaseEventLine : IPayBillToPurchaseEventLine
    {
    }
}
