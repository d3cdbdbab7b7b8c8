using System.Collections.Generic;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.BusinessLayer.ValueObjects;
using VALNEVIK.Huxley.DataAccessLayer;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    /// <summary>
    /// The employees' payment summaries of the payment summary sessions, read with their field amounts.
    /// </summary>
    public class EmployeePaymentSummaryRepository : RepositoryBase<EmployeePaymentSummary, ISAPIEmployeePaymentSummary>, IEmployeePaymentSummaryRepository
    {
        public IEnumerable<ISAPIEmployeePaymentSummary> GetEmployeePaymentSummariesByPayrollDetails(IUnitOfWork uow, int employeePayrollDetailsId)
        {
            return Table(uow).Where(s => s.EmployeePayrollDetailsId == employeePayrollDetailsId).ToList();
        }

        /// <summary>
        /// Saves the summary with its field amounts as they now are: fields taken off are deleted, the others saved.
        /// </summary>
        public override void Update(IUnitOfWork uow, ISAPIEmployeePaymentSummary item)
        {
            var summary = (EmployeePaymentSummary)item;
            var context = (HuxleyDataContext)uow;
            var kept = summary.Fields.Select(f => f.RecordID).Where(id => id != 0).ToList();
            foreach (var removed in context.GetTable<ReportableEmployeePaymentSummaryField>().Where(f => f.EmployeePaymentSummaryId == summary.RecordID && !kept.Contains(f.RecordID)).ToList())
            {
                context.Remove(removed);
            }
            base.Update(uow, item);
            SaveLines(uow, summary.Fields);
        }

        public IEtpDetails GetNewEtpInformation()
        {
            return new EtpDetailsVO();
        }

        public IEnumerable<IEmployeePaymentSummary> GetEmployeePaymentSummaries(IUnitOfWork uow, int paymentSummarySessionId)
        {
            return Table(uow).Where(s => s.PaymentSummarySessionId == paymentSummarySessionId).OrderBy(s => s.RecordID).ToList();
        }

        public IEnumerable<IEmployeePaymentSummary> GetEmployeePaymentSummaries(IUnitOfWork uow, int paymentSummarySessionId, int employeePayrollDetailsId)
        {
            return Table(uow).Where(s => s.PaymentSummarySessionId == paymentSummarySessionId && s.EmployeePayrollDetailsId == employeePayrollDetailsId)
                .OrderBy(s => s.RecordID).ToList();
        }

        /// <summary>
        /// The payroll details that have pay history in the session's payroll year and are not among the ones given
        /// (those that already have a summary).
        /// </summary>
        public IEnumerable<int> GetEmployeePaymentSummariesForNewEmployee(IUnitOfWork uow, int paymentSummarySessionId, int[] employeePayrollDetailsIds)
        {
            var session = ((HuxleyDataContext)uow).GetTable<PaymentSummarySession>().FirstOrDefault(s => s.RecordID == paymentSummarySessionId);
            if (session == null)
            {
                return Enumerable.Empty<int>();
            }

            var paid = ((HuxleyDataContext)uow).GetTable<EmployeePayrollCategoryRegisters>()
                .Where(r => r.Year == session.PayrollYear)
                .Select(r => r.EmployeePayrollDetailsId)
                .Distinct()
                .ToList();
            return paid.Except(employeePayrollDetailsIds).OrderBy(id => id).ToList();
        }

        /// <summary>
        /// Each employee's reportable employer superannuation of the session: the amounts of the superannuation fields.
        /// </summary>
        public IEnumerable<IReportableEmployerPaymentSummary> CalculateReportableEmployerSuper(IUnitOfWork uow, int paymentSummarySessionId)
        {
            return Summaries(uow, paymentSummarySessionId, s => s.Fields.OfType<SuperannuationEmployeePaymentSummaryField>().Sum(f => f.Amount));
        }

        /// <summary>
        /// Each employee's total of the amounts generated from the pay history, over all fields of the summary.
        /// </summary>
        public IEnumerable<IReportableEmployerPaymentSummary> CalculateGeneratedAmount(IUnitOfWork uow, int paymentSummarySessionId)
        {
            return Summaries(uow, paymentSummarySessionId, s => s.Fields.Sum(f => f.GeneratedAmount));
        }

        public bool AreEmployeePaymentSummariesForSession(IUnitOfWork uow, int paymentSummarySessionId)
        {
            return Table(uow).Any(s => s.PaymentSummarySessionId == paymentSummarySessionId);
        }

        private static IEnumerable<IReportableEmployerPaymentSummary> Summaries(IUnitOfWork uow, int paymentSummarySessionId, System.Func<EmployeePaymentSummary, decimal> amount)
        {
            return Table(uow).Where(s => s.PaymentSummarySessionId == paymentSummarySessionId).OrderBy(s => s.RecordID).ToList()
                .Select(s => new ReportableEmployerPaymentSummaryVO
                {
                    EmployeePaymentSummaryId = s.RecordID,
                    EmployeePayrollDetailsId = s.EmployeePayrollDetailsId,
                    Amount = amount(s)
                })
                .Cast<IReportableEmployerPaymentSummary>()
                .ToList();
        }
    }
}
