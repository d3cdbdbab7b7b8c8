using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.Enums.Payroll;

namespace VALNEVIK.Huxley.API.ValueObjects
{
    /// <summary>
    /// A reference to a payroll category of the kinds that WagesExemptPayrollCategoryType names.
    /// </summary>
    public interface IWagesExemptPayrollCategoryRef : IPayrollCategoryRef<WagesExemptPayrollCategoryType>
    {
    }
}
