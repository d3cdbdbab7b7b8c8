using System;

namespace AR.Common.Database
{
    /// <summary>
    /// Runs a database action again when it fails for a passing reason.
    /// </summary>
    public interface IRetryDbAction
    {
        T Execute<T>(Func<T> action);
    }
}
