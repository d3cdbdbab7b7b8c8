namespace VALNEVIK.Huxley.API.Entities.Lines
{
    /// <summary>
    /// A line of a sale event, of any layout.
    /// </summary>
    public interface ISaleEventLineBase : IBusinessEventLine
    {
        string Description { get; set; }
    }
}
