/*
 * A session id selects which summaries are read or calculated. CalculateGeneratedAmounts has two
 * overloads: one recalculates a single summary within a session and returns it, and the other
 * works over the whole session and returns reportable employer summaries.
 */
using System;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.API.ValueObjects;

namespace VALNEVIK.Huxley.API.Services.PayrollAU
{
    /// <summary>
    /// The employees' payment summaries of a payment summary session and the amounts generated from their pay history.
    /// </summary>
    public interface IEmployeePaymentSummaryService : IBusinessObjectService<IEmployeePaymentSummary>
    {
        IEtpDetails GetNewEtpInformation();

        /// <summary>
        /// Fills the given summary with the default lines that the given reporting data template
        /// sets out.
        /// </summary>
        void AddDefaultLinesToEmployeePaymentSummary(IEmployeePaymentSummary employeePaymentSummary, IElectronicReportingSpecificationDataTemplate template);

        IEmployeePaymentSummaryAdditionalInfo GetEmployeePaymentSummaryAdditionalInfo(Guid employeePayrollDetailsUId);

        IEnumerable<IEmployeePaymentSummary> GetEmployeePaymentSummaries(int paymentSummarySessionId);

        IEmployeePaymentSummary CalculateGeneratedAmounts(int paymentSummarySessionId, int employeePaymentSummaryId);

        IEnumerable<IReportableEmployerPaymentSummary> CalculateReportableEmployerSuper(int paymentSummarySessionId);

        IEnumerable<IReportableEmployerPaymentSummary> CalculateGeneratedAmounts(int paymentSummarySessionId);

        /// <summary>
        /// Tells whether the session with this id has any payment summaries.
        /// </summary>
        bool AreEmployeePaymentSummariesForSession(int id);
    }
}
