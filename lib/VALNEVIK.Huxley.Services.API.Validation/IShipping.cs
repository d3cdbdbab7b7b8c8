namespace VALNEVIK.Huxley.Services.API.Validation
{
    /// <summary>
    /// A document with a shipping address.
    /// </summary>
    public interface IShipping
    {
        string Address { get; }
    }
}
