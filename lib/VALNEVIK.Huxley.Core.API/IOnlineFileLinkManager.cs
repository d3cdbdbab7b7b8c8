/*
 * Reads, saves and removes online file links; unlike the repository, no method here takes a file.
 */
namespace VALNEVIK.Huxley.Core.API
{
    public interface IOnlineFileLinkManager
    {
        OnlineFileLinks GetOnlineFileLinks();

        void SaveOnlineFileLink(OnlineFileLink onlineFileLink);

        void RemoveOnlineFileLink(OnlineFileLink onlineFileLink);
    }
}
