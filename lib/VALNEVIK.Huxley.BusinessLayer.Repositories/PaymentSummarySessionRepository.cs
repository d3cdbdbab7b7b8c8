/*
 * Finds payment summary sessions, either by payroll year and electronic reporting specification
 * together or as the most recent one.
 */
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using System.Linq;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    /// <summary>
    /// PaymentSummarySession
    /// </summary>
    public class PaymentSummarySessionRepository : RepositoryBase<PaymentSummarySession, ISAPIPaymentSummarySession>, IPaymentSummarySessionRepository
    {
        public IPaymentSummarySession GetPaymentSummarySession(IUnitOfWork uow, int payrollYear, int electronicReportingSpecificationId)
        {
            // Both values must match; null when no session has them.
            return Table(uow).FirstOrDefault(s => s.PayrollYear == payrollYear && s.ElectronicReportingSpecificationId == electronicReportingSpecificationId);
        }

        /// <summary>
        /// The session of the latest payroll year (the last one made for it).
        /// </summary>
        public IPaymentSummarySession GetLatestPaymentSummarySession(IUnitOfWork uow)
        {
            // Sorts by year, then by RecordID, both descending. Example: sessions (2023, id 5),
            // (2024, id 3) and (2024, id 7) give id 7. Returns null on an empty table.
            return Table(uow).OrderByDescending(s => s.PayrollYear).ThenByDescending(s => s.RecordID).FirstOrDefault();
        }
    }
}
