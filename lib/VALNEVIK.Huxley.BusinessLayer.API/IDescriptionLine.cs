namespace VALNEVIK.Huxley.BusinessLayer.API
{
    /// <summary>A line with a description.</summary>
    public interface IDescriptionLine
    {
        string Description { get; set; }
    }
}
