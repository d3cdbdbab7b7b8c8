/*
 * Stores a superannuation fund's descriptive and contact details, a system flag and an
 * IBoxSuperannuationFundId link. Clone returns a copy typed as the service interface through the
 * base CloneAs; nothing here computes or checks values.
 */
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// A superannuation fund of the company file.
    /// </summary>
    public class SuperannuationFund : EntityBase, ISAPISuperannuationFund
    {
        public string Description { get; set; }

        public ISAPISuperannuationFund Clone()
        {
            return CloneAs<ISAPISuperannuationFund>();
        }

        public bool IsSystem { get; set; }

        public string ContactPhoneNumber { get; set; }

        public string EmployerMembershipNumber { get; set; }

        public string Website { get; set; }

        public int? IBoxSuperannuationFundId { get; set; }
    }
}
