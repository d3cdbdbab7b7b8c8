/*
 * Names the before-tax superannuation deduction category of a liability payment line; the unmapped
 * property reads and writes the base PayrollCategoryId, so it has no column of its own.
 */
using System.ComponentModel.DataAnnotations.Schema;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>A superannuation deduction before tax paid to the fund.</summary>
    public class PayLiabilityEventSuperannuationDeductionBeforeTaxLine : PayLiabilityEventLineBase, ISAPIPayLiabilityEventSuperannuationDeductionBeforeTaxLine
    {
        [NotMapped]
        public int SuperannuationDeductionBeforeTaxPayrollCategoryId
        {
            get { return PayrollCategoryId; }
            set { PayrollCategoryId = value; }
        }
    }
}
