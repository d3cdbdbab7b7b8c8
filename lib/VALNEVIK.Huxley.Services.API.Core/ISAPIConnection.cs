using System.Data.Common;
using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.Services.API.Core
{
    /// <summary>
    /// The service side of a connection: the open database connection that every unit of work on the company
    /// file shares, and the transaction that a HuxleyTransactionScope holds on it.
    /// </summary>
    public interface ISAPIConnection : IConnection
    {
        DbConnection DbConnection { get; }

        DbTransaction CurrentTransaction { get; set; }

        DatabaseType DatabaseType { get; }
    }
}
