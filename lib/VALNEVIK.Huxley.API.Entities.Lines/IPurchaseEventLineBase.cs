namespace VALNEVIK.Huxley.API.Entities.Lines
{
    /// <summary>A line of a purchase (bill), of any layout.</summary>
    public interface IPurchaseEventLineBase : IBusinessEventLine, IBusinessObjectLine
    {
        string Description { get; set; }
    }
}
