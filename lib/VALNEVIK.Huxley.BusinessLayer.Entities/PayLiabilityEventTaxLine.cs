/*
 * Names the tax category of a liability payment line; TaxPayrollCategoryId is unmapped and reads
 * and writes the base PayrollCategoryId.
 */
using System.ComponentModel.DataAnnotations.Schema;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>The tax withheld, paid to the tax office.</summary>
    public class PayLiabilityEventTaxLine : PayLiabilityEventLineBase, ISAPIPayLiabilityEventTaxLine
    {
        [NotMapped]
        public int TaxPayrollCategoryId
        {
            get { return PayrollCategoryId; }
            set { PayrollCategoryId = value; }
        }
    }
}
