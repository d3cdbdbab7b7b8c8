/*
 * Adds three members to the pay liability event contract: tests of whether an event may be
 * financially edited or deleted, and a check for events tied to an employee payment event id.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Services.PayrollAU;
using VALNEVIK.Huxley.Services.API.Core;

namespace VALNEVIK.Huxley.Services.API.PayrollAU.Services
{
    /// <summary>The service side of the payments of payroll liabilities.</summary>
    public interface ISAPIPayLiabilityEventService : IIntPayLiabilityEventService, ISAPIBusinessObjectService<IPayLiabilityEvent>
    {
        /// <summary>
        /// Same shape as the employee payment event test: the nullable flag lets a caller pass
        /// null.
        /// </summary>
        bool EstablishIsFinanciallyEditable(IDataSession ds, IPayLiabilityEvent evt, bool? isIncludedInBankDeposit);

        bool EstablishIsFinanciallyDeletable(IDataSession ds, IPayLiabilityEvent evt);

        /// <summary>
        /// Same signature as the superannuation payment event member of this name.
        /// </summary>
        bool HasEventsReferenceEmployeePaymentEventId(IDataSession ds, int employeePaymentEventId);
    }
}
