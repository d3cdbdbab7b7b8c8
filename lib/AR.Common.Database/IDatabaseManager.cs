using VALNEVIK.Huxley.API.Core;

namespace AR.Common.Database
{
    /// <summary>
    /// Hands out connections to a database.
    /// </summary>
    public interface IDatabaseManager
    {
        IConnection CreateConnection(string filePath);
    }
}
