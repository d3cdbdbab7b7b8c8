/*
 * Records a payment summary session: the payroll year it covers and its electronic reporting
 * specification.
 */
using System;
using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    /// <summary>
    /// PaymentSummarySession
    /// </summary>
    public interface IPaymentSummarySession : IAggregateRoot
    {
        int Id { get; }

        int PayrollYear { get; set; }

        int ElectronicReportingSpecificationId { get; set; }
    }
}
