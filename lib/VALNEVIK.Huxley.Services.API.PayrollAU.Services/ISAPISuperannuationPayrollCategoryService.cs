using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.Services.API.PayrollAU.Services
{
    /// <summary>
    /// What the superannuation payroll category services answer about the accounts their categories use.
    /// </summary>
    public interface ISAPISuperannuationPayrollCategoryService<T>
    {
        bool IsAccountReferenced(IDataSession ds, int accountId);
    }
}
