/*
 * Keeps a payment summary field's superannuation payroll category references in one list, exposed
 * both as that list and as the stored text value. Each get of RelatedPayrollCategoryRefs writes
 * the list out as text, and each set parses the text back into that same list through
 * PayrollCategoryRefText.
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
    /// The reportable superannuation field and the superannuation categories it adds up.
    /// </summary>
    public class SuperannuationPaymentSummaryField : PaymentSummaryField, ISAPISuperannuationPaymentSummaryField
    {
        /// <summary>
        /// The one list behind both properties; it is readonly, so edits through
        /// RelatedPayrollCategories show in the next RelatedPayrollCategoryRefs read.
        /// </summary>
        private readonly List<ISuperannuationPaymentSummaryFieldPayrollCategoryRef> related = new List<ISuperannuationPaymentSummaryFieldPayrollCategoryRef>();

        [NotMapped]
        public IList<ISuperannuationPaymentSummaryFieldPayrollCategoryRef> RelatedPayrollCategories => related;

        public string RelatedPayrollCategoryRefs
        {
            get { return PayrollCategoryRefText.Write(related); }
            set { PayrollCategoryRefText.Read<SuperannuationPaymentSummaryFieldPayrollCategoryType, SuperannuationPaymentSummaryFieldPayrollCategoryRefVO, ISuperannuationPaymentSummaryFieldPayrollCategoryRef>(value, related); }
        }
    }
}
