using System.Collections.Generic;

namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    /// <summary>
    /// Which employees a pay run pays: those with the custom list values and employment classifications picked.
    /// </summary>
    public interface IProcessPayrollEmployeeFilter
    {
        ICollection<IPayRunCustomListValue> CustomListValues { get; }

        ICollection<IPayRunEmployeeClassification> EmploymentClassifications { get; }
    }
}
