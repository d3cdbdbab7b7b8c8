/*
 * Adds the wage settings to an account payroll category: wage type, back-fill year, pay rate with
 * its multiplier or fixed hourly rate, exclusion from the super guarantee, payslip name and exempt
 * categories. The exempt references sit in one list, exposed both as that list and as a stored
 * text value. PayrollCategoryRefText writes that text from the list and reads it back into the
 * list.
 */
using VALNEVIK.Huxley.API.Enums;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Enums.Payroll;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.BusinessLayer.ValueObjects;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// A wages payroll category of the company file.
    /// </summary>
    public class WagesPayrollCategory : AccountPayrollCategoryBase, ISAPIWagesPayrollCategory
    {
        public ISAPIWagesPayrollCategory Clone()
        {
            return CloneAs<ISAPIWagesPayrollCategory>();
        }

        /// <summary>
        /// Readonly, so the list property and the text property always work on this same list.
        /// </summary>
        private readonly List<IWagesExemptPayrollCategoryRef> exemptPayrollCategoriesList = new List<IWagesExemptPayrollCategoryRef>();

        public WagePayrollCategoryType WageType { get; set; }

        public int? BackFillYear { get; set; }

        public HourlyWagesPayRate PayRate { get; set; }

        public decimal PayRateMultiplier { get; set; }

        public decimal FixedHourlyPayRate { get; set; }

        public bool IsExcludedFromSuperGuarantee { get; set; }

        public string PayslipName { get; set; }

        [NotMapped]
        public IList<IWagesExemptPayrollCategoryRef> ExemptPayrollCategories => exemptPayrollCategoriesList;

        public string ExemptPayrollCategoriesRefs
        {
            get { return PayrollCategoryRefText.Write(exemptPayrollCategoriesList); }
            // Reads into the existing list rather than assigning a new one, so references already
            // handed out through ExemptPayrollCategories stay current.
            set { PayrollCategoryRefText.Read<WagesExemptPayrollCategoryType, WagesExemptPayrollCategoryRefVO, IWagesExemptPayrollCategoryRef>(value, exemptPayrollCategoriesList); }
        }
    }
}
