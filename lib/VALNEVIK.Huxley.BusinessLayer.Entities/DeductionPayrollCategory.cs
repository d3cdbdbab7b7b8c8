/*
 * Models a deduction payroll category: how its amount is worked out (the basis), how it is capped
 * (the limit) and which categories it is exempt from. References to other payroll categories are
 * held as objects for callers and stored in string columns through PayrollCategoryRefText, so each
 * mapped text property and its unmapped reference property are two views of one value. The
 * calculation basis also keeps the first value set once the record has a RecordID, so callers can
 * compare that value with the current one.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using VALNEVIK.Huxley.API.Enums.Payroll;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.BusinessLayer.ValueObjects;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// A deduction payroll category of the company file.
    /// </summary>
    public class DeductionPayrollCategory : AccountPayrollCategoryBase, ISAPIDeductionPayrollCategory
    {
        public ISAPIDeductionPayrollCategory Clone()
        {
            return CloneAs<ISAPIDeductionPayrollCategory>();
        }

        /// <summary>
        /// Readonly and shared by ExemptTaxpayrollCategories and ExemptTaxpayrollCategoriesRefs;
        /// the text setter passes this same list to PayrollCategoryRefText.Read as its target
        /// instead of assigning a new one.
        /// </summary>
        private readonly List<IDeductionExemptPayrollCategoryRef> exemptTaxpayrollCategoriesList = new List<IDeductionExemptPayrollCategoryRef>();

        private DeductionCalculationBasis basisValue;

        /// <summary>
        /// Null until the first set on a record with a RecordID; after that it is never changed.
        /// </summary>
        private DeductionCalculationBasis? basisAsRead;

        /// <summary>
        /// The first value a record read from the file gets is the calculation basis as read.
        /// </summary>
        public DeductionCalculationBasis CalculationBasis
        {
            get { return basisValue; }
            set
            {
                // Sets made while RecordID is 0 are not kept as the value as read, so RecordID
                // must be assigned before CalculationBasis for the read value to be caught.
                // Example: with RecordID 7, setting A stores A here; a later set to B leaves A,
                // and OriginalCalculationBasis returns A while CalculationBasis returns B.
                if (basisAsRead == null && RecordID != 0)
                {
                    basisAsRead = value;
                }
                basisValue = value;
            }
        }

        [NotMapped]
        public DeductionCalculationBasis OriginalCalculationBasis => basisAsRead ?? basisValue;

        public decimal CalculationBasisPercentage { get; set; }

        public decimal CalculationBasisAmount { get; set; }

        public DeductionCalculationBasisPeriod CalculationBasisPeriod { get; set; }

        [NotMapped]
        public IDeductionCalculationBasisPayrollCategoryRef CalculationBasisPayrollCategory { get; set; }

        public string CalculationBasisPayrollCategoryRef
        {
            get { return PayrollCategoryRefText.WriteOne(CalculationBasisPayrollCategory); }
            // Parsing the text replaces the reference object; reading the property writes the
            // current reference back to text.
            set { CalculationBasisPayrollCategory = PayrollCategoryRefText.ReadOne<DeductionCalculationBasisPayrollCategoryType, DeductionCalculationBasisPayrollCategoryRefVO>(value); }
        }

        public PayrollCategoryLimit LimitType { get; set; }

        public decimal LimitPercentage { get; set; }

        public decimal LimitAmount { get; set; }

        public PayrollLimitBasisPeriod LimitBasisPeriod { get; set; }

        [NotMapped]
        public IDeductionLimitPayrollCategoryRef LimitPayrollCategory { get; set; }

        public string LimitPayrollCategoryRef
        {
            get { return PayrollCategoryRefText.WriteOne(LimitPayrollCategory); }
            set { LimitPayrollCategory = PayrollCategoryRefText.ReadOne<DeductionLimitPayrollCategoryType, DeductionLimitPayrollCategoryRefVO>(value); }
        }

        [NotMapped]
        public IList<IDeductionExemptPayrollCategoryRef> ExemptTaxpayrollCategories => exemptTaxpayrollCategoriesList;

        public string ExemptTaxpayrollCategoriesRefs
        {
            get { return PayrollCategoryRefText.Write(exemptTaxpayrollCategoriesList); }
            set { PayrollCategoryRefText.Read<DeductionExemptPayrollCategoryType, DeductionExemptPayrollCategoryRefVO, IDeductionExemptPayrollCategoryRef>(value, exemptTaxpayrollCategoriesList); }
        }
    }
}
