/*
 * Names the expense category of a liability payment line; ExpensePayrollCategoryId is an unmapped
 * alias that stores into the base PayrollCategoryId.
 */
using System.ComponentModel.DataAnnotations.Schema;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>An employer expense paid.</summary>
    public class PayLiabilityEventExpenseLine : PayLiabilityEventLineBase, ISAPIPayLiabilityEventExpenseLine
    {
        [NotMapped]
        public int ExpensePayrollCategoryId
        {
            get { return PayrollCategoryId; }
            set { PayrollCategoryId = value; }
        }
    }
}
