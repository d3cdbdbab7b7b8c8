using System;

namespace VALNEVIK.Huxley.API.Core
{
    /// <summary>
    /// A session on a company file's data; changes made in it are written by SubmitChanges.
    /// </summary>
    public interface IDataSession : IDisposable
    {
        bool SubmitChanges();

        /// <summary>Reads again from the file the records marked for deletion in the session (those gone are let go).</summary>
        void ReloadDeletedEntities();

        Memoizer Memoizer { get; }

        bool IsCloseAYearPairollFlow { get; set; }
    }
}
