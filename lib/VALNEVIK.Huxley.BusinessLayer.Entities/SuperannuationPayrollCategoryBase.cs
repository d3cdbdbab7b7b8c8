/*
 * Adds the superannuation settings to an account payroll category: how the amount is calculated,
 * its limit, threshold and exclusion, and its exempt categories. Each category reference is an
 * unmapped object property paired with a stored text property, and PayrollCategoryRefText converts
 * between the two on every get and set. The calculation basis also remembers the first value set
 * once the record has a RecordID, so OriginalCalculationBasis can be compared with
 * CalculationBasis.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using VALNEVIK.Huxley.API.Enums.Payroll;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.BusinessLayer.ValueObjects;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// The columns of the superannuation payroll categories. The payroll category references are kept as text
    /// columns; the calculation basis read from the file is kept to tell what an update changes.
    /// </summary>
    public abstract class SuperannuationPayrollCategoryBase : AccountPayrollCategoryBase
    {
        private readonly List<ISuperannuationExemptPayrollCategoryRef> exemptRefs = new List<ISuperannuationExemptPayrollCategoryRef>();

        private SuperannuationCalculationBasis basisValue;

        /// <summary>
        /// Null until a value is set on a record with a non-zero RecordID; once filled, nothing
        /// here changes it again.
        /// </summary>
        private SuperannuationCalculationBasis? basisAsRead;

        public bool PrintOnPayAdvice { get; set; }

        public SuperannuationCalculationBasis CalculationBasis
        {
            get { return basisValue; }
            set
            {
                // A set on a record with RecordID 0 is not remembered. On record 5, setting A and
                // then B leaves OriginalCalculationBasis at A and CalculationBasis at B.
                if (basisAsRead == null && RecordID != 0)
                {
                    basisAsRead = value;
                }
                basisValue = value;
            }
        }

        /// <summary>
        /// Falls back to the current value when no first value was remembered, so a new record
        /// reports no change.
        /// </summary>
        [NotMapped]
        public SuperannuationCalculationBasis OriginalCalculationBasis => basisAsRead ?? basisValue;

        public decimal CalculationBasisPercentage { get; set; }

        public decimal CalculationBasisAmount { get; set; }

        public SuperannuationCalculationBasisPeriod CalculationBasisPeriod { get; set; }

        [NotMapped]
        public ISuperannuationCalculationBasisPayrollCategoryRef CalculationBasisPayrollCategory { get; set; }

        /// <summary>
        /// The stored text form of the single calculation basis reference; the setter replaces
        /// CalculationBasisPayrollCategory with whatever ReadOne parses.
        /// </summary>
        public string CalculationBasisPayrollCategoryRef
        {
            get { return PayrollCategoryRefText.WriteOne(CalculationBasisPayrollCategory); }
            set { CalculationBasisPayrollCategory = PayrollCategoryRefText.ReadOne<SuperCalculationBasisPayrollCategoryType, SuperannuationCalculationBasisPayrollCategoryRefVO>(value); }
        }

        public PayrollCategoryLimit LimitType { get; set; }

        public decimal LimitPercentage { get; set; }

        public decimal LimitAmount { get; set; }

        public SuperLimitBasisPeriod LimitBasisPeriod { get; set; }

        [NotMapped]
        public ISuperannuationLimitPayrollCategoryRef LimitPayrollCategory { get; set; }

        public string LimitPayrollCategoryRef
        {
            get { return PayrollCategoryRefText.WriteOne(LimitPayrollCategory); }
            set { LimitPayrollCategory = PayrollCategoryRefText.ReadOne<SuperLimitPayrollCategoryType, SuperannuationLimitPayrollCategoryRefVO>(value); }
        }

        public decimal Threshold { get; set; }

        public decimal Exclusion { get; set; }

        [NotMapped]
        public IList<ISuperannuationExemptPayrollCategoryRef> ExemptPayrollCategories => exemptRefs;

        /// <summary>
        /// The stored text form of ExemptPayrollCategories; the setter reads into the same readonly
        /// list rather than replacing it.
        /// </summary>
        public string ExemptPayrollCategoryRefs
        {
            get { return PayrollCategoryRefText.Write(exemptRefs); }
            set { PayrollCategoryRefText.Read<SuperExemptPayrollCategoryType, SuperannuationExemptPayrollCategoryRefVO, ISuperannuationExemptPayrollCategoryRef>(value, exemptRefs); }
        }
    }
}
