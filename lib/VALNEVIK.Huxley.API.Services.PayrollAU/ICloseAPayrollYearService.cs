using VALNEVIK.Huxley.API.Services.Core;

namespace VALNEVIK.Huxley.API.Services.PayrollAU
{
    /// <summary>
    /// Closes the current payroll year.
    /// </summary>
    public interface ICloseAPayrollYearService : IService
    {
        void CloseAPayrollYear(int newYear);
    }
}
