/*
 * Registers the date check for payroll event lines that are both financial and hourly, once
 * against StartDate and once against EndDate. Both property names are resolved from lambdas
 * through ObjectDescriber, so they follow the interface's property names rather than literal
 * strings. Both rules share the same delegate, denied severity and message.
 */
using System;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Utilities.Reflection;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    /// <summary>
    /// Class to hold business rules for the payroll details financial and hourly line entity.
    /// </summary>    
    public class EmployeePaymentEventFinancialAndHourlyLineRuleCollection : RuleCollection<IEmployeePaymentEventFinancialAndHourlyLine>
    {
        /// <summary>
        /// Both dates are DateTime?, so either may be null when ValidateStartAndEndDate runs; how
        /// an absent date is judged is left to that method.
        /// </summary>
        private static readonly string PROPERTY_STARTDATE = ObjectDescriber.GetName<IEmployeePaymentEventFinancialAndHourlyLine, DateTime?>(e => e.StartDate);
        private static readonly string PROPERTY_ENDDATE = ObjectDescriber.GetName<IEmployeePaymentEventFinancialAndHourlyLine, DateTime?>(e => e.EndDate);

        public EmployeePaymentEventFinancialAndHourlyLineRuleCollection()
        {
            // The same delegate is added once per date property with one message, so each of the
            // two fields carries its own rule entry for the date check.
            Add(new BusinessRule(EmployeePaymentEventFinancialAndHourlyLineValidation.ValidateStartAndEndDate, Severity.Denied, PROPERTY_STARTDATE, "Invalid Start and End Date.", RuleType.Field));
            Add(new BusinessRule(EmployeePaymentEventFinancialAndHourlyLineValidation.ValidateStartAndEndDate, Severity.Denied, PROPERTY_ENDDATE, "Invalid Start and End Date.", RuleType.Field));

        }
    }
}
