/*
 * Holds an employee's termination date, fixed when the object is built, and a termination method
 * that can be set later.
 */
using System;
using VALNEVIK.Huxley.API.Entities.PayrollAU;

namespace VALNEVIK.Huxley.BusinessLayer.ValueObjects
{
    /// <summary>
    /// When and how an employee's employment ended.
    /// </summary>
    public class EmployeeTerminationDetailsVO : IEmployeeTerminationDetails
    {
        /// <summary>
        /// Takes the date only here, since its property has no setter.
        /// </summary>
        public EmployeeTerminationDetailsVO(DateTime terminationDate)
        {
            TerminationDate = terminationDate;
        }

        public DateTime TerminationDate { get; }

        public EmployeeTerminationMethod TerminationMethod { get; set; }
    }
}
