using System.Collections.Generic;
using VALNEVIK.Huxley.API.ValueObjects;

namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    /// <summary>
    /// The reportable superannuation field: it adds up the superannuation categories related to it.
    /// </summary>
    public interface ISuperannuationPaymentSummaryField : IReportablePaymentSummaryField
    {
        IList<ISuperannuationPaymentSummaryFieldPayrollCategoryRef> RelatedPayrollCategories { get; }
    }
}
