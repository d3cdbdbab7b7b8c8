using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.Services.API.Core;

namespace VALNEVIK.Huxley.DataAccessLayer.Data
{
    /// <summary>
    /// New sessions on a company file's database.
    /// </summary>
    public static class DataContextFactory
    {
        public static IDataContext GetDataContext(IConnection connection, bool readOnly)
        {
            return new HuxleyDataContext((ISAPIConnection)connection, readOnly);
        }
    }
}
