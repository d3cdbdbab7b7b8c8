namespace VALNEVIK.Huxley.Utilities.FileSystem
{
    /// <summary>
    /// The file system the services work on.
    /// </summary>
    public interface IFileSystem
    {
    }
}
