/*
 * Loads and changes the online file links kept in a given file, which each call names.
 */
namespace VALNEVIK.Huxley.Core.API
{
    public interface IOnlineFileLinkRepository
    {
        OnlineFileLinks Load(string file);

        void Add(string file, OnlineFileLink link);

        void Remove(string file, OnlineFileLink link);

        void Update(string file, OnlineFileLink link);
    }
}
