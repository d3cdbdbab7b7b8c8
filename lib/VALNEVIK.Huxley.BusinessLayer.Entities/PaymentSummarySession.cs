/*
 * Carries a payment summary session's payroll year and electronic reporting specification id;
 * Clone returns a copy typed as the interface, made by the base CloneAs.
 */
using System;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// PaymentSummarySession
    /// </summary>
    public class PaymentSummarySession : EntityBase, ISAPIPaymentSummarySession
    {
        public ISAPIPaymentSummarySession Clone()
        {
            return CloneAs<ISAPIPaymentSummarySession>();
        }

        public int PayrollYear { get; set; }

        public int ElectronicReportingSpecificationId { get; set; }
    }
}
