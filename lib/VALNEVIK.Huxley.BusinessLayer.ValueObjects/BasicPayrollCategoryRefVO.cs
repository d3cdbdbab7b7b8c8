using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.ValueObjects;

namespace VALNEVIK.Huxley.BusinessLayer.ValueObjects
{
    /// <summary>
    /// A reference to a payroll category of any kind.
    /// </summary>
    public class BasicPayrollCategoryRefVO : PayrollCategoryRefVO<PayrollCategoryType>, IBasicPayrollCategoryRef
    {
        public bool IsUserDefined { get; set; }
    }
}
