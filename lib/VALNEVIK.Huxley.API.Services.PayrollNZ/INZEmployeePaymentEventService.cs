using System;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Services.Core;

namespace VALNEVIK.Huxley.API.Services.PayrollNZ
{
    /// <summary>
    /// Records the pays of the NZ payroll as employee payments, each with its journal.
    /// </summary>
    public interface INZEmployeePaymentEventService : IBusinessObjectService<VALNEVIK.Huxley.API.Entities.PayrollAU.IEmployeePaymentEvent>
    {
        IEnumerable<Tuple<int, VALNEVIK.Huxley.API.Entities.PayrollAU.IEmployeePaymentEvent>> InsertNZEmployeePaymentEvents(IEnumerable<INZEmployeePaymentEvent> nzEmployeePaymentEvents);
    }
}
