using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.PayrollAU;

namespace VALNEVIK.Huxley.Services.API.PayrollAU.Entities
{
    /// <summary>
    /// The service side of an employee payroll details.
    /// </summary>
    public interface ISAPIEmployeePayrollDetails : IEmployeePayrollDetails, ICloneable<ISAPIEmployeePayrollDetails>
    {
        /// <summary>
        /// The standard pay lines as they were read from the company file.
        /// </summary>
        IEnumerable<IEmployeePayrollDetailsLineBase> InitialLoadedLines { get; }
    }
}
