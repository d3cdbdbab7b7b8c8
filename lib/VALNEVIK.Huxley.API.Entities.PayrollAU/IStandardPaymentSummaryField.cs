using System.Collections.Generic;
using VALNEVIK.Huxley.API.ValueObjects;

namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    /// <summary>
    /// A payment summary field that adds up the payroll categories related to it.
    /// </summary>
    public interface IStandardPaymentSummaryField : IReportablePaymentSummaryField
    {
        IList<IStandardPaymentSummaryFieldPayrollCategoryRef> RelatedPayrollCategories { get; }
    }
}
