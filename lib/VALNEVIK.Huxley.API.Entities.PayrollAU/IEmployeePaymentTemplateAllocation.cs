using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.ValueObjects;

namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    /// <summary>The part of a pay's net amount paid into one bank account.</summary>
    public interface IEmployeePaymentTemplateAllocation : IEmployeePayAllocation
    {
    }
}
