/*
 * Settable implementation of the read-only summary info interface; each property is an
 * auto-property holding what was assigned.
 */
using System;

namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    public class EmployeePaymentSummaryAdditionalInfo : IEmployeePaymentSummaryAdditionalInfo
    {
        public Guid EmployeePaymentSummaryGuid { get; set; }

        public bool IsOriginal { get; set; }

        public bool IsTerminated { get; set; }

        public int PayrollYear { get; set; }
    }
}
