using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.Services.API.Journal
{
    /// <summary>
    /// A journal transaction with one of its lines picked out by position.
    /// </summary>
    public class JournalTransactionLine : IJournalTransactionLine
    {
        public IJournalTransaction Transaction { get; set; }

        public int LineNumber { get; set; }
    }
}
