/*
 * Keeps the related payroll category refs in a list and stores them as one text column. The getter
 * of RelatedPayrollCategoryRefs writes the list out with PayrollCategoryRefText, and the setter
 * reads text back into that same list instance. RelatedPayrollCategories therefore hands out the
 * list that the text column fills.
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
    /// A payment summary field that adds up its related payroll categories (kept as a text column).
    /// </summary>
    public class StandardPaymentSummaryField : PaymentSummaryField, ISAPIStandardPaymentSummaryField
    {
        /// <summary>
        /// Readonly, so the list instance never changes; loading the text column fills it in place.
        /// </summary>
        private readonly List<IStandardPaymentSummaryFieldPayrollCategoryRef> related = new List<IStandardPaymentSummaryFieldPayrollCategoryRef>();

        [NotMapped]
        public IList<IStandardPaymentSummaryFieldPayrollCategoryRef> RelatedPayrollCategories => related;

        public string RelatedPayrollCategoryRefs
        {
            get { return PayrollCategoryRefText.Write(related); }
            set { PayrollCategoryRefText.Read<StandardPaymentSummaryFieldPayrollCategoryType, StandardPaymentSummaryFieldPayrollCategoryRefVO, IStandardPaymentSummaryFieldPayrollCategoryRef>(value, related); }
        }
    }
}
