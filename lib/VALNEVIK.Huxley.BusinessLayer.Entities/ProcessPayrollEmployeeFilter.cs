/*
 * Holds the custom list values and employee classifications that choose a pay run's employees, and
 * exposes both lists through the interface as collections of interface types.
 */
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Entities.PayrollAU;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// Which employees a pay run pays.
    /// </summary>
    public class ProcessPayrollEmployeeFilter : EntityBase, IProcessPayrollEmployeeFilter
    {
        /// <summary>
        /// Both lists start empty rather than null.
        /// </summary>
        public List<PayRunCustomListValue> PayRunCustomListValues { get; set; } = new List<PayRunCustomListValue>();

        public List<PayRunEmployeeClassification> PayRunEmployeeClassifications { get; set; } = new List<PayRunEmployeeClassification>();

        /// <summary>
        /// Each read wraps the current list in a new InterfaceCollection; no wrapper is kept
        /// between reads.
        /// </summary>
        ICollection<IPayRunCustomListValue> IProcessPayrollEmployeeFilter.CustomListValues =>
            new InterfaceCollection<IPayRunCustomListValue, PayRunCustomListValue>(PayRunCustomListValues);

        ICollection<IPayRunEmployeeClassification> IProcessPayrollEmployeeFilter.EmploymentClassifications =>
            new InterfaceCollection<IPayRunEmployeeClassification, PayRunEmployeeClassification>(PayRunEmployeeClassifications);
    }
}
