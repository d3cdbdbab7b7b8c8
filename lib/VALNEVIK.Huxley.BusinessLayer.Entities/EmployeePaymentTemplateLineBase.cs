/*
 * Holds what every pay template line shares: its parent template, its line number and its payroll
 * category, exposed through the line facet so that lines of all kinds read alike. CloneLine
 * returns a copy cut loose from its template.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>A line of an employee's pay (template); each kind of line extends it in its own table.</summary>
    public class EmployeePaymentTemplateLineBase : EntityBase, IEmployeePaymentTemplateLineBase, IEmployeePaymentEventLineFacet
    {
        public int? EmployeePaymentTemplateID { get; set; }

        [ForeignKey(nameof(EmployeePaymentTemplateID))]
        public EmployeePaymentTemplate EmployeePaymentTemplate { get; set; }

        public int LineNumber { get; set; }

        /// <summary>The payroll category of the line, whatever its kind.</summary>
        public int PayrollCategoryId { get; set; }

        /// <summary>
        /// Wages unless a kind of line overrides it.
        /// </summary>
        [NotMapped]
        public virtual PayrollCategoryType FacetPayrollCategoryType => PayrollCategoryType.Wages;

        [NotMapped]
        public int FacetPayrollCategoryId => PayrollCategoryId;

        public virtual EmployeePaymentTemplateLineBase CloneLine()
        {
            // A shallow copy. The id and the link to the template are cleared next, so the copy
            // can be added to a template as a new line rather than standing for this one.
            var copy = (EmployeePaymentTemplateLineBase)MemberwiseClone();
            copy.RecordID = 0;
            copy.EmployeePaymentTemplateID = null;
            copy.EmployeePaymentTemplate = null;
            return copy;
        }
    }
}
