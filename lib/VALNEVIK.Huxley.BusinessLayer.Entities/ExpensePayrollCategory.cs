/*
 * An expense payroll category whose calculation basis, limit and exempt wages categories are each
 * held as an unmapped reference or list, paired with a text column. Reading a text column derives
 * it from the current reference, and assigning it parses a new reference through
 * PayrollCategoryRefText.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.Enums.Payroll;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.BusinessLayer.ValueObjects;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// An expense payroll category of the company file.
    /// </summary>
    public class ExpensePayrollCategory : AccountPayrollCategoryBase, ISAPIExpensePayrollCategory
    {
        /// <summary>
        /// A shallow copy: the exempt wages list is shared between the copy and this instance.
        /// </summary>
        public ISAPIExpensePayrollCategory Clone()
        {
            return CloneAs<ISAPIExpensePayrollCategory>();
        }

        /// <summary>
        /// A single list for the whole life of the instance; the text column fills it in place and
        /// ExemptWagesPayrollCategories hands it out.
        /// </summary>
        private readonly List<IExpenseExemptPayrollCategoryRef> exemptWagesPayrollCategoriesList = new List<IExpenseExemptPayrollCategoryRef>();

        public ExpenseCalculationBasis CalculationBasis { get; set; }

        public decimal CalculationBasisPercentage { get; set; }

        public decimal CalculationBasisAmount { get; set; }

        public ExpenseCalculationBasisPeriod CalculationBasisPeriod { get; set; }

        public PayrollCategoryLimit LimitType { get; set; }

        public decimal LimitPercentage { get; set; }

        public decimal LimitAmount { get; set; }

        public PayrollLimitBasisPeriod LimitBasisPeriod { get; set; }

        public decimal Threshold { get; set; }

        [NotMapped]
        public IExpenseCalculationBasisPayrollCategoryRef CalculationBasisPayrollCategory { get; set; }

        /// <summary>
        /// Stored text for CalculationBasisPayrollCategory; assigning it replaces the reference
        /// with a parsed value object.
        /// </summary>
        public string CalculationBasisPayrollCategoryRef
        {
            get { return PayrollCategoryRefText.WriteOne(CalculationBasisPayrollCategory); }
            set { CalculationBasisPayrollCategory = PayrollCategoryRefText.ReadOne<ExpenseCalculationBasisPayrollCategoryType, ExpenseCalculationBasisPayrollCategoryRefVO>(value); }
        }

        [NotMapped]
        public IExpenseLimitPayrollCategoryRef LimitPayrollCategory { get; set; }

        /// <summary>
        /// Stored text for LimitPayrollCategory, kept in step with it the same way as the basis
        /// reference.
        /// </summary>
        public string LimitPayrollCategoryRef
        {
            get { return PayrollCategoryRefText.WriteOne(LimitPayrollCategory); }
            set { LimitPayrollCategory = PayrollCategoryRefText.ReadOne<ExpenseLimitPayrollCategoryType, ExpenseLimitPayrollCategoryRefVO>(value); }
        }

        [NotMapped]
        public IList<IExpenseExemptPayrollCategoryRef> ExemptWagesPayrollCategories => exemptWagesPayrollCategoriesList;

        /// <summary>
        /// Reads and fills the held list, so edits through ExemptWagesPayrollCategories are what
        /// gets stored.
        /// </summary>
        public string ExemptWagesPayrollCategoriesRefs
        {
            get { return PayrollCategoryRefText.Write(exemptWagesPayrollCategoriesList); }
            set { PayrollCategoryRefText.Read<ExpenseExemptPayrollCategoryType, ExpenseExemptPayrollCategoryRefVO, IExpenseExemptPayrollCategoryRef>(value, exemptWagesPayrollCategoriesList); }
        }

        public int? ExpenseAccountId { get; set; }
    }
}
