/*
 * Names the deduction category of a liability payment line; DeductionPayrollCategoryId is unmapped
 * and reads and writes the base PayrollCategoryId.
 */
using System.ComponentModel.DataAnnotations.Schema;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>A deduction paid to its payee.</summary>
    public class PayLiabilityEventDeductionLine : PayLiabilityEventLineBase, ISAPIPayLiabilityEventDeductionLine
    {
        [NotMapped]
        public int DeductionPayrollCategoryId
        {
            get { return PayrollCategoryId; }
            set { PayrollCategoryId = value; }
        }
    }
}
