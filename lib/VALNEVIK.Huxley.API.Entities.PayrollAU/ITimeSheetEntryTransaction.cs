using System.Collections.Generic;
using System;
using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    /// <summary>
    /// TimeSheetEntryTransaction
    /// </summary>
    public interface ITimeSheetEntryTransaction : IAggregateRoot
    {
        int Id { get; }

        IList<ITimeSheetEntryTransactionLine> Lines { get; }
    }
}
