/*
 * Extends the generic business object service for payment summary sessions with a lookup by
 * payroll year and electronic reporting specification id.
 */
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.API.Services.PayrollAU
{
    /// <summary>
    /// PaymentSummarySession
    /// </summary>
    public interface IPaymentSummarySessionService : IBusinessObjectService<IPaymentSummarySession>
    {
        IPaymentSummarySession GetPaymentSummarySession(int payrollYear, int electronicReportingSpecificationId);
    }
}
