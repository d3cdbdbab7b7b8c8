using System;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Enums.Payroll;
using VALNEVIK.Huxley.API.Services.PayrollNZ;

namespace VALNEVIK.Huxley.Services.PayrollNZ
{
    /// <summary>
    /// Data type for the NZEmployeePaymentEventService
    /// </summary>
    public class NZEmployeePaymentEvent : INZEmployeePaymentEvent
    {
        /// <summary>
        /// Gets or sets the account identifier.
        /// </summary>
        public int AccountId { get; set; }

        /// <summary>
        /// Gets or sets the external identifier.
        /// </summary>
        public int ExternalId { get; set; }

        /// <summary>
        /// Gets or sets the first name appearing on the cheque, or in online banking as the Card First Name.
        /// </summary>
        public string CardFirstName { get; set; }

        /// <summary>
        /// Gets or sets the last name appearing the on the cheque, or in online banking as the Card Last Name.
        /// </summary>
        public string CardLastName { get; set; }

        /// <summary>
        /// Gets or sets the cached amount.
        /// </summary>
        public decimal CachedAmount { get; set; }

        /// <summary>
        /// Gets or sets the date occurred.
        /// </summary>
        public DateTime DateOccurred { get; set; }

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets the employee payment method.
        /// </summary>
        public PaymentMethodEmployee EmployeePaymentMethod { get; set; }

        /// <summary>
        /// Gets or sets the memo.
        /// </summary>
        public string Memo { get; set; }

        /// <summary>
        /// Gets or sets the number of pay periods.
        /// </summary>
        public decimal NumberOfPayPeriods { get; set; }

        /// <summary>
        /// Start of Pay Period
        /// </summary>
        public DateTime PayPeriodStart { get; set; }

        /// <summary>
        /// End of Pay Period
        /// </summary>
        public DateTime PayPeriodEnd { get; set; }

        /// <summary>
        /// Gets or sets the payment event lines.
        /// </summary>
        public IEnumerable<INZEmployeePaymentEventLine> NZEmployeePaymentEventLines { get; set; }

        /// <summary>
        /// Gets or sets allocation details for NZ
        /// </summary>
        public IEnumerable<INZEmployeeAllocation> EmployeeAllocations { get; set; }
    }
}
