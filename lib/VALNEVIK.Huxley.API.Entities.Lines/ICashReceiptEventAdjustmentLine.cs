namespace VALNEVIK.Huxley.API.Entities.Lines
{
    /// <summary>A line that adjusts a receipt (its tax is set on the amount as given).</summary>
    public interface ICashReceiptEventAdjustmentLine : ICashReceiptEventLineBase
    {
    }
}
