using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.Enums.Payroll;
using VALNEVIK.Huxley.API.ValueObjects;

namespace VALNEVIK.Huxley.BusinessLayer.ValueObjects
{
    /// <summary>
    /// A reference to a payroll category of the kinds that WagesExemptPayrollCategoryType names.
    /// </summary>
    public class WagesExemptPayrollCategoryRefVO : PayrollCategoryRefVO<WagesExemptPayrollCategoryType>, IWagesExemptPayrollCategoryRef
    {
    }
}
