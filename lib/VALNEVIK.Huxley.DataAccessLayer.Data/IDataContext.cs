using System;
using System.Data.Common;

namespace VALNEVIK.Huxley.DataAccessLayer.Data
{
    /// <summary>
    /// A session on a company file's database.
    /// </summary>
    public interface IDataContext : IDisposable, VALNEVIK.Huxley.API.Core.IDataSession
    {
        DbConnection Connection { get; }
    }
}
