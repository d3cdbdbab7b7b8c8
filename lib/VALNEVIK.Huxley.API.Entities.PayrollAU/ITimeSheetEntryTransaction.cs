using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    /// <summary>
    /// A time sheet entry transaction of the company file.
    /// </summary>
    public interface ITimeSheetEntryTransaction : IAggregateRoot
    {
        int Id { get; }

        IList<ITimeSheetEntryTransactionLine> Lines { get; }

        System.DateTime Date { get; set; }
    }
}
