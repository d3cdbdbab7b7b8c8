namespace VALNEVIK.Huxley.Services.API.Validation
{
    /// <summary>
    /// An event with a memo.
    /// </summary>
    public interface IEventRoot
    {
        string Memo { get; }
    }
}
