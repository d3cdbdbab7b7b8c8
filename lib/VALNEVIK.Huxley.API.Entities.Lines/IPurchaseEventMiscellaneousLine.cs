namespace VALNEVIK.Huxley.API.Entities.Lines
{
    /// <summary>A line of a purchase in the miscellaneous layout.</summary>
    public interface IPurchaseEventMiscellaneousLine : IPurchaseEventLine
    {
    }
}
