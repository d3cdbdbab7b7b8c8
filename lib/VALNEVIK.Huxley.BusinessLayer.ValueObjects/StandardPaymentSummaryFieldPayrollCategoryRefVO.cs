using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.ValueObjects;

namespace VALNEVIK.Huxley.BusinessLayer.ValueObjects
{
    /// <summary>
    /// A reference to a payroll category of the kinds that StandardPaymentSummaryFieldPayrollCategoryType names.
    /// </summary>
    public class StandardPaymentSummaryFieldPayrollCategoryRefVO : PayrollCategoryRefVO<StandardPaymentSummaryFieldPayrollCategoryType>, IStandardPaymentSummaryFieldPayrollCategoryRef
    {
    }
}
