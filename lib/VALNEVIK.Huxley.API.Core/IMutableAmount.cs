namespace VALNEVIK.Huxley.API.Core
{
    /// <summary>
    /// An amount that is read and written through its owner.
    /// </summary>
    public interface IMutableAmount
    {
        decimal Value { get; set; }
    }
}
