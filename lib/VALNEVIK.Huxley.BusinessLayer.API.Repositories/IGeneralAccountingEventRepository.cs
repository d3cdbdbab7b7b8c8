using System;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.Services.API.Events;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    public interface IGeneralAccountingEventRepository : IRepository<ISAPIGeneralAccountingEvent>
    {
        IGeneralAccountingEventLine GetNewLine();

        /// <summary>A new journal entry with the template's settings and lines, not saved yet; it remembers its template.</summary>
        IGeneralAccountingEvent GetNewItem(IGeneralAccountingEventTemplate template);

        int GetGeneralAccountingEventByJobIdCount(IUnitOfWork uow, int jobId);

        IEnumerable<ISAPIGeneralAccountingEvent> GetGeneralAccountingEventByJobId(IUnitOfWork uow, int jobId);

        IEnumerable<ISAPIGeneralAccountingEvent> GetGeneralAccountingEventByReversalId(IUnitOfWork uow, int reversedEventId);

        IEnumerable<IBusinessEventBase> GetGeneralAccountingEventByTaxCodeId(IUnitOfWork uow, int taxCodeId);

        /// <summary>The system entries dated on or after the date whose memo is one of the given ones.</summary>
        IEnumerable<ISAPIGeneralAccountingEvent> GetEndOfYearAdjustmentTransactions(IUnitOfWork uow, DateTime startingDate, string[] memos);
    }
}
