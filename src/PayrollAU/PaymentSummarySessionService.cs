/*
 * Exposes lookup of a payment summary session by payroll year and electronic reporting
 * specification Id. The public method opens a unit of work and passes it to a private overload.
 * That overload queries the session repository, which it gets by casting the base service's
 * Repository.
 */
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Services.PayrollAU;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.ServiceModel;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;
using VALNEVIK.Huxley.Services.API.PayrollAU.Services;
using VALNEVIK.Huxley.Services.Core;

namespace VALNEVIK.Huxley.Services.PayrollAU
{
    [RegisterProfiledType(typeof(IPaymentSummarySessionService), ProductCode.None, ComplianceRegion.Worldwide)]
    [EndpointContract(typeof(IIntPaymentSummarySessionService))]
    public class PaymentSummarySessionService : BusinessObjectService<IPaymentSummarySession, ISAPIPaymentSummarySession>, ISAPIPaymentSummarySessionService
    {
        public PaymentSummarySessionService(ICompanyFile cf)
            : base(cf)
        {
        }

        public IPaymentSummarySession GetPaymentSummarySession(int payrollYear, int electronicReportingSpecificationId)
        {
            // The using block disposes the unit of work once the repository call returns, so the
            // session is fetched while the unit of work is still open.
            using (IUnitOfWork uow = CompanyFile.GetNewUnitOfWork(true))
            {
                return GetPaymentSummarySession(uow, payrollYear, electronicReportingSpecificationId);
            }
        }

        private IPaymentSummarySession GetPaymentSummarySession(IUnitOfWork uow, int payrollYear, int electronicReportingSpecificationId)
        {
            return PaymentSummarySessionRepository.GetPaymentSummarySession(uow, payrollYear, electronicReportingSpecificationId);
        }       

        private IPaymentSummarySessionRepository PaymentSummarySessionRepository
        {
            get
            {
                // The cast throws InvalidCastException if the base Repository does not implement
                // IPaymentSummarySessionRepository.
                return (IPaymentSummarySessionRepository)Repository;
            }
        }
    }
}
