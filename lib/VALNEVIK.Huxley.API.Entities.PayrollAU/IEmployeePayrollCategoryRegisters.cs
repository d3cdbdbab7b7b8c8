using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    /// <summary>
    /// EmployeePayrollCategoryRegisters
    /// </summary>
    public interface IEmployeePayrollCategoryRegisters : IAggregateRoot
    {
        int Id { get; }

        int EmployeePayrollDetailsId { get; set; }

        int PayrollCategoryId { get; set; }

        int Year { get; set; }

        int Month { get; set; }

        decimal Amount { get; set; }

        decimal Hours { get; set; }

        bool IsNew { get; }
    }
}
