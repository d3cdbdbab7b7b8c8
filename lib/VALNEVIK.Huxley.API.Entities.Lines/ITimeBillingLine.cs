namespace VALNEVIK.Huxley.API.Entities.Lines
{
    /// <summary>A line that bills an activity.</summary>
    public interface ITimeBillingLine
    {
        int? ActivityId { get; }
    }
}
