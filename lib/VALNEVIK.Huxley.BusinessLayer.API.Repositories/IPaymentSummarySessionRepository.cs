/*
 * Declares the payment summary session store, adding a lookup by payroll year and reporting
 * specification id, and a lookup of the latest session.
 */
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    /// <summary>
    /// PaymentSummarySession
    /// </summary>
    public interface IPaymentSummarySessionRepository : IRepository<ISAPIPaymentSummarySession>
    {
        IPaymentSummarySession GetPaymentSummarySession(IUnitOfWork uow, int payrollYear, int electronicReportingSpecificationId);

        IPaymentSummarySession GetLatestPaymentSummarySession(IUnitOfWork uow);
    }
}
