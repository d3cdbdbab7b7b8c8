using VALNEVIK.Huxley.API.Enums;

namespace VALNEVIK.Huxley.API.ValueObjects
{
    /// <summary>
    /// A payroll category that a statePayrollTax category may list, with its name.
    /// </summary>
    public interface IStatePayrollTaxPayrollCategorySummary : IPayrollCategorySummary<StatePayrollTaxPayrollCategoryType>, IStatePayrollTaxPayrollCategoryRef
    {
    }
}
