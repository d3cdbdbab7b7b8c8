/*
 * Keeps a state payroll tax's taxable payroll category refs in a list and stores them as one text
 * column. The getter of TaxablePayrollCategoryRefs writes the list out with
 * PayrollCategoryRefText, and the setter reads text back into that same list instance.
 * TaxablePayrollCategories hands out that list, and Clone copies the entity through CloneAs.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.BusinessLayer.ValueObjects;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// A state payroll tax of the company file.
    /// </summary>
    public class StatePayrollTax : EntityBase, ISAPIStatePayrollTax
    {
        public ISAPIStatePayrollTax Clone()
        {
            return CloneAs<ISAPIStatePayrollTax>();
        }

        /// <summary>
        /// Readonly, so the list instance never changes; loading the text column fills it in place.
        /// </summary>
        private readonly List<IStatePayrollTaxPayrollCategoryRef> taxableRefs = new List<IStatePayrollTaxPayrollCategoryRef>();

        [NotMapped]
        public IList<IStatePayrollTaxPayrollCategoryRef> TaxablePayrollCategories => taxableRefs;

        /// <summary>
        /// The taxable payroll categories as the text column keeps them.
        /// </summary>
        public string TaxablePayrollCategoryRefs
        {
            get { return PayrollCategoryRefText.Write(taxableRefs); }
            set { PayrollCategoryRefText.Read<StatePayrollTaxPayrollCategoryType, StatePayrollTaxPayrollCategoryRefVO, IStatePayrollTaxPayrollCategoryRef>(value, taxableRefs); }
        }
    }
}
