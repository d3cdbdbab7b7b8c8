using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Enums;

namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    /// <summary>
    /// What every payroll category has: its name, whether the company file made it, and its single touch payroll
    /// reporting categories.
    /// </summary>
    public interface IPayrollCategoryBase : IAggregateRoot
    {
        int Id { get; }

        string Description { get; set; }

        bool IsSystem { get; set; }

        STPCategory StpCategory { get; set; }

        STPCategory Stp2Category { get; set; }

        bool IsNew { get; }
    }
}
