/*
 * Holds the settable fields of an employment termination payment, with no logic.
 */
using System;
using VALNEVIK.Huxley.API.ValueObjects;

namespace VALNEVIK.Huxley.BusinessLayer.ValueObjects
{
    /// <summary>The employment termination payment of an employee's payment summary.</summary>
    public class EtpDetailsVO : IEtpDetails
    {
        public DateTime PaymentDate { get; set; }

        public DeathBenefitType DeathBenefit { get; set; }

        /// <summary>
        /// Nullable, so the code can stay unset, unlike the other fields.
        /// </summary>
        public EtpCodeType? EtpCode { get; set; }

        public bool IsTransitional { get; set; }

        public bool IsFromEarlyIncomeYear { get; set; }
    }
}
