using System;
using VALNEVIK.Huxley.Services.API.Core;

namespace VALNEVIK.Huxley.BusinessLayer.Framework.Utilities
{
    /// <summary>
    /// A transaction on a company file's connection: the units of work opened inside it write in it, and
    /// their changes stay only if Complete is called before it is disposed. A scope inside another joins it.
    /// </summary>
    public sealed class HuxleyTransactionScope : IDisposable
    {
        private readonly ISAPIConnection _connection;
        private readonly bool _owner;
        private bool _completed;

        public HuxleyTransactionScope(ISAPIConnection connection)
        {
            _connection = connection;
            if (connection != null && connection.CurrentTransaction == null)
            {
                connection.CurrentTransaction = connection.DbConnection.BeginTransaction();
                _owner = true;
            }
        }

        public void Complete()
        {
            _completed = true;
        }

        public void Dispose()
        {
            if (!_owner)
            {
                return;
            }
            var transaction = _connection.CurrentTransaction;
            _connection.CurrentTransaction = null;
            if (_completed)
            {
                transaction.Commit();
            }
            else
            {
                transaction.Rollback();
            }
            transaction.Dispose();
        }
    }
}
