namespace VALNEVIK.Huxley.API.Core
{
    /// <summary>
    /// Where a company file lives: for a local file, the path of its database.
    /// </summary>
    public interface IConnection
    {
        string FilePath { get; }
    }
}
