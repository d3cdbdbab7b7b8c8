using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Microsoft.EntityFrameworkCore;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.DataAccessLayer;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    public class JournalTransactionRepository : RepositoryBase<JournalTransaction, ISAPIJournalTransaction>, IJournalTransactionRepository
    {
        private static IQueryable<JournalTransaction> WithLines(IUnitOfWork uow)
        {
            return Table(uow).Include(t => t.JournalLine);
        }

        public IEnumerable<ISAPIJournalTransaction> GetJournalTransactionByBusinessEventId(IUnitOfWork uow, int businessEventId)
        {
            return WithLines(uow).Where(t => t.BusinessEventID == businessEventId).OrderBy(t => t.RecordID).ToList();
        }

        public IEnumerable<ISAPIJournalTransaction> GetAllActiveTransactions(IUnitOfWork uow)
        {
            return WithLines(uow).Where(t => t.EntryStatus != JStatus.Voided).ToList();
        }

        public IJournalLine GetNewLine()
        {
            return new JournalLine();
        }

        /// <summary>The signed sum (debits positive) of the account's uncleared lines of active transactions.</summary>
        public decimal GetUnReconciledTotal(IUnitOfWork uow, int accountId)
        {
            var lines = ((HuxleyDataContext)uow).Set<JournalLine>()
                .Where(l => l.AccountId == accountId && !l.Cleared && l.JournalTransaction.EntryStatus != JStatus.Voided)
                .Select(l => new { l.IsCredit, l.AmountValue })
                .ToList();
            return lines.Sum(l => l.IsCredit ? -l.AmountValue : l.AmountValue);
        }

        public int GetLastItemId(IUnitOfWork uow)
        {
            return Table(uow).Select(t => (int?)t.RecordID).Max() ?? 0;
        }

        /// <summary>A hash of the transaction and its lines as stored, to tell whether it changed.</summary>
        public byte[] GetItemRowRowHash(IUnitOfWork uow, int recordId)
        {
            var t = WithLines(uow).AsNoTracking().FirstOrDefault(x => x.RecordID == recordId);
            if (t == null)
            {
                return null;
            }
            var text = new StringBuilder()
                .Append(t.RecordID).Append('|').Append(t.DateOccurred).Append('|').Append(t.Description).Append('|')
                .Append(t.EventIdentifier).Append('|').Append(t.EntryStatus).Append('|').Append(t.BusinessEventID);
            foreach (var l in t.JournalLine.OrderBy(l => l.RecordID))
            {
                text.Append('|').Append(l.AccountId).Append(',').Append(l.JobId).Append(',').Append(l.IsCredit)
                    .Append(',').Append(l.AmountValue).Append(',').Append(l.Cleared).Append(',').Append(l.ReconciledDate);
            }
            return SHA256.HashData(Encoding.UTF8.GetBytes(text.ToString()));
        }

        public IEnumerable<IJournalTransaction> GetItemsById(IUnitOfWork uow, IEnumerable<int> ids)
        {
            var list = ids.ToList();
            return WithLines(uow).Where(t => list.Contains(t.RecordID)).ToList();
        }

        /// <summary>The latest reconciled date of the account before the given one, if any.</summary>
        public DateTime? GetPreviousReconciledDate(IUnitOfWork uow, int accountId, DateTime currentReconciledDate)
        {
            var date = currentReconciledDate.Date;
            return ((HuxleyDataContext)uow).Set<JournalLine>()
                .Where(l => l.AccountId == accountId && l.ReconciledDate != null && l.ReconciledDate < date)
                .Select(l => l.ReconciledDate)
                .Max();
        }
    }
}
