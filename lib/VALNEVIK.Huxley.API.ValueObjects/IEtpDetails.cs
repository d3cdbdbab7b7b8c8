using System;

namespace VALNEVIK.Huxley.API.ValueObjects
{
    /// <summary>The employment termination payment of an employee's payment summary.</summary>
    public interface IEtpDetails : VALNEVIK.Huxley.API.Core.IDomainObject
    {
        DateTime PaymentDate { get; set; }

        DeathBenefitType DeathBenefit { get; set; }

        EtpCodeType? EtpCode { get; set; }

        bool IsTransitional { get; set; }

        bool IsFromEarlyIncomeYear { get; set; }
    }
}
