using System;
using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    /// <summary>
    /// WagesGroupPayrollCategory
    /// </summary>
    public interface IWagesGroupPayrollCategory : IPayrollCategoryBase
    {
        int Id { get; }

        string GroupCalculatorKey { get; set; }
    }
}
