using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;

namespace AR.Common.Database
{
    /// <summary>
    /// Hands out connections to the SQLite file of a company file.
    /// </summary>
    public class DatabaseManagerBase : IDatabaseManager
    {
        public IConnection CreateConnection(string filePath)
        {
            return new Connection(filePath);
        }
    }
}
