/*
 * Holds one employee's payroll settings together with their standard pay lines and entitlement
 * accruals. StandardPay and InitialLoadedLines work as a pair. The first read of StandardPay on a
 * saved record snapshots the current line list into a private field, and InitialLoadedLines later
 * returns that snapshot, so code can compare the lines as read with the lines after edits. Without
 * a snapshot, InitialLoadedLines returns a copy of the current lines.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// An employee payroll details of the company file.
    /// </summary>
    public class EmployeePayrollDetails : EntityBase, ISAPIEmployeePayrollDetails
    {
        /// <summary>
        /// Copies through the base CloneAs and hands back the interface type.
        /// </summary>
        public ISAPIEmployeePayrollDetails Clone()
        {
            return CloneAs<ISAPIEmployeePayrollDetails>();
        }

        public int EmployeeId { get; set; }

        public decimal WeeklyPayPeriodHours { get; set; }

        public int? TaxTableId { get; set; }

        public int? SuperannuationFundId { get; set; }

        public int? EmploymentClassificationId { get; set; }

        public int? CategoryId { get; set; }

        public int WagesExpenseAccountId { get; set; }

        public EmploymentType EmploymentBasis { get; set; }

        public EmployeePayBasis PayBasis { get; set; }

        public decimal HourlyRate { get; set; }

        public decimal AnnualSalary { get; set; }

        public FrequencyOfPay PayFrequency { get; set; }

        public DateTime? StartDate { get; set; }

        public DateTime? TerminationDate { get; set; }

        public EmploymentCategory EmploymentCategory { get; set; }

        public EmploymentStatus Status { get; set; }

        public Gender EmployeeGender { get; set; }

        public IncomeStreamOptions? IncomeStream { get; set; }

        public PaySlipDeliveryOptions PaySlipDelivery { get; set; }

        public decimal BillingRate { get; set; }

        public decimal CostPerHour { get; set; }

        public decimal ExtraTax { get; set; }

        public decimal TotalRebates { get; set; }

        public decimal WithholdingVariationRate { get; set; }

        public string OriginCountry { get; set; }

        public string PaySlipEmail { get; set; }

        public string SuperannuationFundMembershipNumber { get; set; }

        public string TaxFileNumber { get; set; }

        public DateTime? DateOfBirth { get; set; }

        /// <summary>
        /// Null until StandardPay is first read on a saved record, and never reset after that. It
        /// holds the same line objects, so edits to a line's fields show in it; only adding,
        /// removing or reordering lines makes it differ from Lines.
        /// </summary>
        private List<IEmployeePayrollDetailsLineBase> linesAsRead;

        public List<EmployeePayrollDetailsLineBase> Lines { get; set; } = new List<EmployeePayrollDetailsLineBase>();

        public List<EmployeePayrollDetailsEntitlementAccrual> Accruals { get; set; } = new List<EmployeePayrollDetailsEntitlementAccrual>();

        [NotMapped]
        public bool IsNew => RecordID == 0;

        /// <summary>
        /// The first look at the standard pay of a record read from the file keeps the lines as they were read.
        /// </summary>
        [NotMapped]
        public IList<IEmployeePayrollDetailsLineBase> StandardPay
        {
            get
            {
                // New records (RecordID zero) take no snapshot. For example, a saved record with
                // three lines keeps those three once StandardPay is read, and a fourth line added
                // later is not in the snapshot.
                if (linesAsRead == null && RecordID != 0)
                {
                    linesAsRead = Lines.Cast<IEmployeePayrollDetailsLineBase>().ToList();
                }
                // Each read builds a new wrapper over Lines.
                return new InterfaceList<IEmployeePayrollDetailsLineBase, EmployeePayrollDetailsLineBase>(Lines);
            }
        }

        /// <summary>
        /// Returns the snapshot when one exists, or else a new list of the current lines.
        /// </summary>
        [NotMapped]
        public IEnumerable<IEmployeePayrollDetailsLineBase> InitialLoadedLines => linesAsRead ?? Lines.Cast<IEmployeePayrollDetailsLineBase>().ToList();

        [NotMapped]
        public IList<IEmployeePayrollDetailsEntitlementAccrual> EntitlementAccruals => new InterfaceList<IEmployeePayrollDetailsEntitlementAccrual, EmployeePayrollDetailsEntitlementAccrual>(Accruals);

        /// <summary>The id the employee's payroll record is known by outside the company file.</summary>
        public Guid UID { get; set; } = Guid.NewGuid();
    }
}
