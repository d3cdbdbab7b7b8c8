/*
 * An entitlement payroll category that stores its basis category, exempt categories and linked
 * wages ids as text columns behind unmapped object views. It also remembers the calculation basis
 * a stored record was first given, so later edits can be compared with it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using VALNEVIK.Huxley.API.Enums.Payroll;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.BusinessLayer.ValueObjects;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// An entitlement payroll category of the company file.
    /// </summary>
    public class EntitlementPayrollCategory : AccountPayrollCategoryBase, ISAPIEntitlementPayrollCategory
    {
        /// <summary>
        /// A shallow copy that shares the exempt-category list and the linked wages id list with
        /// this instance.
        /// </summary>
        public ISAPIEntitlementPayrollCategory Clone()
        {
            return CloneAs<ISAPIEntitlementPayrollCategory>();
        }

        /// <summary>
        /// The list itself never changes; the text property below fills it, and
        /// ExemptPayrollCategories exposes it.
        /// </summary>
        private readonly List<IEntitlementExemptPayrollCategoryRef> exemptPayrollCategoriesList = new List<IEntitlementExemptPayrollCategoryRef>();

        private EntitlementCalculationBasis basisValue;

        /// <summary>
        /// Null until the first assignment made while RecordID is nonzero, then fixed for the life
        /// of the instance.
        /// </summary>
        private EntitlementCalculationBasis? basisAsRead;

        /// <summary>
        /// The first value a record read from the file gets is the calculation basis as read.
        /// </summary>
        public EntitlementCalculationBasis CalculationBasis
        {
            get { return basisValue; }
            set
            {
                // The first value is captured only once RecordID is set, so values given to a new,
                // unsaved record (RecordID 0) are not kept as the original. For example, with
                // RecordID 7, setting the basis to A and then B leaves the original at A and the
                // current basis at B.
                if (basisAsRead == null && RecordID != 0)
                {
                    basisAsRead = value;
                }
                basisValue = value;
            }
        }

        /// <summary>
        /// Falls back to the current basis when nothing was captured, as for a new record.
        /// </summary>
        [NotMapped]
        public EntitlementCalculationBasis OriginalCalculationBasis => basisAsRead ?? basisValue;

        public decimal CalculationBasisPercentage { get; set; }

        public decimal CalculationBasisHours { get; set; }

        public PayrollLimitBasisPeriod CalculationBasisPeriod { get; set; }

        [NotMapped]
        public IEntitlementCalculationBasisPayrollCategoryRef CalculationBasisPayrollCategory { get; set; }

        public string CalculationBasisPayrollCategoryRef
        {
            // The column text is derived from the object reference each time it is read, so only
            // CalculationBasisPayrollCategory needs to be kept current.
            get { return PayrollCategoryRefText.WriteOne(CalculationBasisPayrollCategory); }
            // Assigning the text replaces the reference with a newly parsed value object.
            set { CalculationBasisPayrollCategory = PayrollCategoryRefText.ReadOne<EntitlementCalculationBasisPayrollCategoryType, EntitlementCalculationBasisPayrollCategoryRefVO>(value); }
        }

        public bool EndYearCarryOverEntitlement { get; set; }

        public bool PrintOnPayAdvice { get; set; }

        public string PayslipName { get; set; }

        [NotMapped]
        public IList<IEntitlementExemptPayrollCategoryRef> ExemptPayrollCategories => exemptPayrollCategoriesList;

        public string ExemptPayrollCategoriesRefs
        {
            // Serialises the held list; changes made through ExemptPayrollCategories show here.
            get { return PayrollCategoryRefText.Write(exemptPayrollCategoriesList); }
            // Passes the same held list to PayrollCategoryRefText.Read to fill from the text,
            // rather than assigning a new list.
            set { PayrollCategoryRefText.Read<EntitlementExemptPayrollCategoryType, EntitlementExemptPayrollCategoryRefVO, IEntitlementExemptPayrollCategoryRef>(value, exemptPayrollCategoriesList); }
        }

        /// <summary>
        /// The wages categories that pay this entitlement out.
        /// </summary>
        [NotMapped]
        public IList<int> LinkedWagesCategoryIds { get; } = new List<int>();

        public string LinkedWagesCategoryIdsData
        {
            // Comma-joined ids, e.g. ids 3, 8 and 12 give "3,8,12"; an empty list gives an empty
            // string.
            get { return string.Join(",", LinkedWagesCategoryIds); }
            set
            {
                // Cleared first, so the text fully replaces the ids; null or empty gives none.
                LinkedWagesCategoryIds.Clear();
                foreach (var id in (value ?? string.Empty).Split(',', System.StringSplitOptions.RemoveEmptyEntries))
                {
                    // Empty items are skipped, but a non-numeric item makes int.Parse throw,
                    // leaving the ids read so far in the list.
                    LinkedWagesCategoryIds.Add(int.Parse(id));
                }
            }
        }
    }
}
