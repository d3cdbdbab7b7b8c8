namespace VALNEVIK.Huxley.Utilities.FileSystem
{
    /// <summary>
    /// The machine's own file system.
    /// </summary>
    public class FileSystem : IFileSystem
    {
    }
}
