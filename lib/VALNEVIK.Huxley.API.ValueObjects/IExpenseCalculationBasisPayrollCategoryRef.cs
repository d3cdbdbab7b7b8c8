using VALNEVIK.Huxley.API.Enums;

namespace VALNEVIK.Huxley.API.ValueObjects
{
    /// <summary>
    /// A reference to a payroll category of the kinds that ExpenseCalculationBasisPayrollCategoryType names.
    /// </summary>
    public interface IExpenseCalculationBasisPayrollCategoryRef : IPayrollCategoryRef<ExpenseCalculationBasisPayrollCategoryType>
    {
    }
}
