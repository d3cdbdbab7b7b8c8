using System.Data.Common;

namespace AR.Common.Database
{
    /// <summary>
    /// A database file, as a new (closed) connection to it.
    /// </summary>
    public interface IDbFileWrapper
    {
        DbConnection GetDbConnection();
    }
}
