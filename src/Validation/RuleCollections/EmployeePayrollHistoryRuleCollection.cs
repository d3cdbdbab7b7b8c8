/*
 * Registers four Severity.Error rules for IEmployeePayrollHistory, all from
 * EmployeePayrollHistoryValidation. They cover the payroll categories in the amount list, the
 * employee id, the payroll year and the payroll period.
 */
using System.Linq.Expressions;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.Utilities.Reflection;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.API.Entities.PayrollAU;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    public class EmployeePayrollHistoryRuleCollection : RuleCollection<IEmployeePayrollHistory>
    {
        #region .ctor

        /// <summary>
        /// The constants used here are declared below the constructor. That works because const
        /// fields are compile-time values, so their position in the class has no effect.
        /// </summary>
        public EmployeePayrollHistoryRuleCollection()
        {
            // The amount-list rule is reported against the Amount property name, although its
            // message speaks of payroll categories inside the list.
            this.Add(new BusinessRule(EmployeePayrollHistoryValidation.ValidPayrollIndexAmountList, Severity.Error, PROPERTY_AMOUNT, "Invalid payroll category found in the amount list"));
            this.Add(new BusinessRule(EmployeePayrollHistoryValidation.ValidEmployeeId, Severity.Error, PROPERTY_EMPLOYEEID, "Invalid employee id"));
            this.Add(new BusinessRule(EmployeePayrollHistoryValidation.ValidPayrollYear, Severity.Error, PROPERTY_PAYROLLYEAR, "Invalid payroll year"));
            this.Add(new BusinessRule(EmployeePayrollHistoryValidation.ValidPayrollPeriod, Severity.Error, PROPERTY_PAYROLLPERIOD, "Invalid payroll period"));
        }

        #endregion

        #region Properties

        private const string PROPERTY_AMOUNT = "Amount";
        private const string PROPERTY_EMPLOYEEID = "EmployeeId";
        private const string PROPERTY_PAYROLLYEAR = "PayrollYear";
        private const string PROPERTY_PAYROLLPERIOD = "PayrollPeriod";

        #endregion
    }
}
