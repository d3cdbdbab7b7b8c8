/*
 * Names the employer superannuation expense category of a liability payment line through an
 * unmapped alias; the value is kept in the base PayrollCategoryId.
 */
using System.ComponentModel.DataAnnotations.Schema;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>An employer superannuation contribution paid to the fund.</summary>
    public class PayLiabilityEventSuperannuationExpenseLine : PayLiabilityEventLineBase, ISAPIPayLiabilityEventSuperannuationExpenseLine
    {
        [NotMapped]
        public int SuperannuationExpensePayrollCategoryId
        {
            get { return PayrollCategoryId; }
            set { PayrollCategoryId = value; }
        }
    }
}
