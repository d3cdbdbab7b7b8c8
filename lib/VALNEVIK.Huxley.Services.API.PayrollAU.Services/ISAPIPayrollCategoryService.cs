using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Services.PayrollAU;
using VALNEVIK.Huxley.Services.API.Core;

namespace VALNEVIK.Huxley.Services.API.PayrollAU.Services
{
    /// <summary>
    /// The service side of a payroll category service.
    /// </summary>
    public interface ISAPIPayrollCategoryService<T> : IPayrollCategoryService<T>, ISAPIBusinessObjectService<T>
        where T : class, IAggregateRoot
    {
    }
}
