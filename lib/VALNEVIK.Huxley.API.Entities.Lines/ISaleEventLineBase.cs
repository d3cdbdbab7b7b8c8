namespace VALNEVIK.Huxley.API.Entities.Lines
{
    /// <summary>
    /// A line of a sale event, of any layout.
    /// </summary>
    public interface ISaleEventLineBase : IBusinessEventLine, IBusinessObjectLine
    {
        string Description { get; set; }
    }
}
