using System;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.ValueObjects;

namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    /// <summary>
    /// An employee's payment summary of a payment summary session: the amount of each template field, and the
    /// termination payment when the employee left.
    /// </summary>
    public interface IEmployeePaymentSummary : IAggregateRoot
    {
        int Id { get; }

        Guid UID { get; }

        int EmployeePayrollDetailsId { get; set; }

        int PaymentSummarySessionId { get; set; }

        bool IsOriginalSubmission { get; set; }

        IEtpDetails EtpInformation { get; set; }

        IList<IReportableEmployeePaymentSummaryField> Lines { get; }
    }
}
