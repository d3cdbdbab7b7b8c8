using System;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    public interface IJournalTransactionRepository : IRepository<ISAPIJournalTransaction>
    {
        IEnumerable<ISAPIJournalTransaction> GetJournalTransactionByBusinessEventId(IUnitOfWork uow, int businessEventId);

        IEnumerable<ISAPIJournalTransaction> GetAllActiveTransactions(IUnitOfWork uow);

        IJournalLine GetNewLine();

        decimal GetUnReconciledTotal(IUnitOfWork uow, int accountId);

        int GetLastItemId(IUnitOfWork uow);

        byte[] GetItemRowRowHash(IUnitOfWork uow, int recordId);

        IEnumerable<IJournalTransaction> GetItemsById(IUnitOfWork uow, IEnumerable<int> ids);

        DateTime? GetPreviousReconciledDate(IUnitOfWork uow, int accountId, DateTime currentReconciledDate);
    }
}
