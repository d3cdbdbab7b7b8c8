using System;

namespace VALNEVIK.Huxley.API.Core
{
    /// <summary>
    /// A session on a company file's data; changes made in it are written by SubmitChanges.
    /// </summary>
    public interface IDataSession : IDisposable
    {
        bool SubmitChanges();

        Memoizer Memoizer { get; }

        bool IsCloseAYearPairollFlow { get; set; }
    }
}
