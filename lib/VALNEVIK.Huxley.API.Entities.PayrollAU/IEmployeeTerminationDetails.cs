using System;

namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    /// <summary>
    /// When and how an employee's employment ended.
    /// </summary>
    public interface IEmployeeTerminationDetails
    {
        DateTime TerminationDate { get; }

        EmployeeTerminationMethod TerminationMethod { get; set; }
    }
}
