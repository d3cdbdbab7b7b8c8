namespace VALNEVIK.Huxley.API.Entities.Lines
{
    /// <summary>A line of a bill payment applied to a bill.</summary>
    public interface IPayBillToPurchaseEventLine : IPayBillEventLineBase
    {
        int PurchaseEventId { get; set; }

        int? JobId { get; set; }
    }
}
