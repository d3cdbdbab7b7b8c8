using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    /// <summary>
    /// A payroll category's list of the categories exempt from it, validated as an aggregate of its own.
    /// </summary>
    public interface IExemptPayrollCategoryMap : IAggregateRoot
    {
    }
}
