using VALNEVIK.Huxley.API.Entities.PayrollAU;

namespace VALNEVIK.Huxley.Services.API.PayrollAU.Entities
{
    /// <summary>
    /// The service side of an exempt payroll category map.
    /// </summary>
    public interface ISAPIExemptPayrollCategoryMap : IExemptPayrollCategoryMap
    {
    }
}
