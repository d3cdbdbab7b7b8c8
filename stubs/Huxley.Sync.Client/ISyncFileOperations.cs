// Stand-in for the sync client library: where the sync client keeps its files.
namespace Huxley.Sync.Client
{
    public interface ISyncFileOperations
    {
        string SyncFolderAbsolutePath { get; }
    }
}
