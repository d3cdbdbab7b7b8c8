using VALNEVIK.Huxley.API.Enums;

namespace VALNEVIK.Huxley.API.ValueObjects
{
    /// <summary>
    /// A reference to a payroll category of the kinds that StandardPaymentSummaryFieldPayrollCategoryType names.
    /// </summary>
    public interface IStandardPaymentSummaryFieldPayrollCategoryRef : IPayrollCategoryRef<StandardPaymentSummaryFieldPayrollCategoryType>
    {
    }
}
