using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.Services.API.Journal
{
    /// <summary>
    /// One line of a journal transaction: the transaction and the line's zero-based position in it.
    /// </summary>
    public interface IJournalTransactionLine
    {
        IJournalTransaction Transaction { get; set; }

        int LineNumber { get; set; }
    }
}
