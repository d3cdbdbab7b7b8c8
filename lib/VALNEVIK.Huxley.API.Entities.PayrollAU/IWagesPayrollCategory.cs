using System;
using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    /// <summary>
    /// WagesPayrollCategory
    /// </summary>
    public interface IWagesPayrollCategory : IPayrollCategory
    {
        int Id { get; }
    }
}
