/*
 * Keeps, for one employee, one payroll category and one year, a pair of decimals per month, stored
 * as twenty-four columns: an activity amount and an adjustment. Registers turns the pairs into a
 * list of twelve DecimalRegister objects. Each is built from lambdas that read and set one month's
 * two properties, so callers can index months instead of naming columns. IsNew tells unsaved rows
 * from saved ones, and Clone returns a copy made by the base CloneAs.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// What an employee's payroll category came to in each month of a payroll year (July first): an activity
    /// that pays add to, and an adjustment, a month.
    /// </summary>
    public class EmployeePayrollCategoryRegisters : EntityBase, ISAPIEmployeePayrollCategoryRegisters
    {
        public int EmployeePayrollDetailsId { get; set; }

        public int PayrollCategoryId { get; set; }

        public PayrollCategoryType PayrollCategoryType { get; set; }

        public int Year { get; set; }

        /// <summary>
        /// The month pairs are numbered 1 to 12 in payroll year order; Activity1 and Adjustment1
        /// belong to the first month, July.
        /// </summary>
        public decimal Activity1 { get; set; }

        public decimal Adjustment1 { get; set; }

        public decimal Activity2 { get; set; }

        public decimal Adjustment2 { get; set; }

        public decimal Activity3 { get; set; }

        public decimal Adjustment3 { get; set; }

        public decimal Activity4 { get; set; }

        public decimal Adjustment4 { get; set; }

        public decimal Activity5 { get; set; }

        public decimal Adjustment5 { get; set; }

        public decimal Activity6 { get; set; }

        public decimal Adjustment6 { get; set; }

        public decimal Activity7 { get; set; }

        public decimal Adjustment7 { get; set; }

        public decimal Activity8 { get; set; }

        public decimal Adjustment8 { get; set; }

        public decimal Activity9 { get; set; }

        public decimal Adjustment9 { get; set; }

        public decimal Activity10 { get; set; }

        public decimal Adjustment10 { get; set; }

        public decimal Activity11 { get; set; }

        public decimal Adjustment11 { get; set; }

        public decimal Activity12 { get; set; }

        public decimal Adjustment12 { get; set; }

        /// <summary>
        /// A RecordID of zero means the row has not been saved yet.
        /// </summary>
        [NotMapped]
        public bool IsNew => RecordID == 0;

        /// <summary>
        /// The twelve months of the payroll year, July first.
        /// </summary>
        [NotMapped]
        public IList<IDecimalRegister> Registers
        {
            get
            {
                // A new list is built on each read. Index 0 holds the Activity1 pair and index 11
                // the Activity12 pair; with the year starting in July, Registers[5] wraps
                // Activity6 and Adjustment6, the December pair. The lambdas read the properties
                // when they are called, not when the list is built.
                return new List<IDecimalRegister>
                {
                    new DecimalRegister(() => Activity1, v => Activity1 = v, () => Adjustment1, v => Adjustment1 = v),
                    new DecimalRegister(() => Activity2, v => Activity2 = v, () => Adjustment2, v => Adjustment2 = v),
                    new DecimalRegister(() => Activity3, v => Activity3 = v, () => Adjustment3, v => Adjustment3 = v),
                    new DecimalRegister(() => Activity4, v => Activity4 = v, () => Adjustment4, v => Adjustment4 = v),
                    new DecimalRegister(() => Activity5, v => Activity5 = v, () => Adjustment5, v => Adjustment5 = v),
                    new DecimalRegister(() => Activity6, v => Activity6 = v, () => Adjustment6, v => Adjustment6 = v),
                    new DecimalRegister(() => Activity7, v => Activity7 = v, () => Adjustment7, v => Adjustment7 = v),
                    new DecimalRegister(() => Activity8, v => Activity8 = v, () => Adjustment8, v => Adjustment8 = v),
                    new DecimalRegister(() => Activity9, v => Activity9 = v, () => Adjustment9, v => Adjustment9 = v),
                    new DecimalRegister(() => Activity10, v => Activity10 = v, () => Adjustment10, v => Adjustment10 = v),
                    new DecimalRegister(() => Activity11, v => Activity11 = v, () => Adjustment11, v => Adjustment11 = v),
                    new DecimalRegister(() => Activity12, v => Activity12 = v, () => Adjustment12, v => Adjustment12 = v)
                };
            }
        }

        /// <summary>
        /// Returns the base CloneAs copy, typed as the interface.
        /// </summary>
        public ISAPIEmployeePayrollCategoryRegisters Clone()
        {
            return CloneAs<ISAPIEmployeePayrollCategoryRegisters>();
        }
    }
}
