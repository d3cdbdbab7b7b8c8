using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.Services.Accounting.Helpers
{
    /// <summary>
    /// This class holds information about the source and the destination journal line used when copying reconciliation state
    /// </summary>
    internal class JournalLineCopy
    {
        /// <summary>
        /// Line whose Cleared flag and ReconciledDate are read.
        /// </summary>
        public IJournalLine Source { get; set; }

        public IJournalLine Destination { get; set; }
    }
}
