/*
 * Declares the payment-summary repository contract: lookups of summaries by payroll details or by
 * payment summary session, a factory for blank ETP details, and session-wide calculations of
 * reportable employer super and generated amounts, all run in a unit of work.
 */
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    public interface IEmployeePaymentSummaryRepository : IRepository<ISAPIEmployeePaymentSummary>
    {
        IEnumerable<ISAPIEmployeePaymentSummary> GetEmployeePaymentSummariesByPayrollDetails(IUnitOfWork uow, int employeePayrollDetailsId);

        IEtpDetails GetNewEtpInformation();

        IEnumerable<IEmployeePaymentSummary> GetEmployeePaymentSummaries(IUnitOfWork uow, int paymentSummarySessionId);

        IEnumerable<IEmployeePaymentSummary> GetEmployeePaymentSummaries(IUnitOfWork uow, int paymentSummarySessionId, int employeePayrollDetailsId);

        /// <summary>
        /// Takes an array of payroll details ids and returns plain ints for the session, not
        /// summary objects.
        /// </summary>
        IEnumerable<int> GetEmployeePaymentSummariesForNewEmployee(IUnitOfWork uow, int paymentSummarySessionId, int[] employeePayrollDetailsIds);

        IEnumerable<IReportableEmployerPaymentSummary> CalculateReportableEmployerSuper(IUnitOfWork uow, int paymentSummarySessionId);

        IEnumerable<IReportableEmployerPaymentSummary> CalculateGeneratedAmount(IUnitOfWork uow, int paymentSummarySessionId);

        bool AreEmployeePaymentSummariesForSession(IUnitOfWork uow, int paymentSummarySessionId);
    }
}
