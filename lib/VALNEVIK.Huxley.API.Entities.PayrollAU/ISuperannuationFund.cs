/*
 * Describes a superannuation fund: its name, contact phone, website, the employer's membership
 * number, and whether it is a system fund.
 */
using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    /// <summary>
    /// A superannuation fund of the company file.
    /// </summary>
    public interface ISuperannuationFund : IAggregateRoot
    {
        int Id { get; }

        string Description { get; set; }

        bool IsSystem { get; set; }

        string ContactPhoneNumber { get; set; }

        string EmployerMembershipNumber { get; set; }

        string Website { get; set; }

        /// <summary>
        /// Optional link, by id, to an IIBoxSuperannuationFund record.
        /// </summary>
        int? IBoxSuperannuationFundId { get; set; }
    }
}
