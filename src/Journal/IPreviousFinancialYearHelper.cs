/*
 * Declares checks on whether a journal transaction falls in the previous financial year, and an
 * update of the end-of-year adjustment transaction.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.Services.Journal
{
    public interface IPreviousFinancialYearHelper
    {
        bool IsInPreviousFinancialYear(ISAPIJournalTransaction transaction);
        void UpdateEofyAdjustmentTransaction(IDataSession dataSession, ISAPIJournalTransaction addedTransaction, ISAPIJournalTransaction deletedTransaction);
    }
}
