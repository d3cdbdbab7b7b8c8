namespace VALNEVIK.Huxley.API.Entities.Lines
{
    /// <summary>A header line of a purchase (a description only).</summary>
    public interface IPurchaseEventHeaderLine : IPurchaseEventLineBase
    {
    }
}
