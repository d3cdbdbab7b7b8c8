using System;
using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    /// <summary>
    /// HourlyGroupPayrollCategory
    /// </summary>
    public interface IHourlyGroupPayrollCategory : IPayrollCategoryBase
    {
        int Id { get; }

        string GroupCalculatorKey { get; set; }
    }
}
