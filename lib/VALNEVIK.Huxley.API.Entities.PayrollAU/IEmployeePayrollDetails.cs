/*
 * Aggregate of one employee's payroll setup, tied to the employee by EmployeeId: pay basis and
 * rates, pay frequency, tax settings, superannuation fund, employment dates and categories, and
 * pay slip delivery, plus the standard pay lines and entitlement accruals.
 */
using System;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    /// <summary>
    /// An employee payroll details of the company file.
    /// </summary>
    public interface IEmployeePayrollDetails : IAggregateRoot
    {
        int Id { get; }

        int EmployeeId { get; set; }

        decimal WeeklyPayPeriodHours { get; set; }

        int? TaxTableId { get; set; }

        int? SuperannuationFundId { get; set; }

        int? EmploymentClassificationId { get; set; }

        int? CategoryId { get; set; }

        int WagesExpenseAccountId { get; set; }

        EmploymentType EmploymentBasis { get; set; }

        EmployeePayBasis PayBasis { get; set; }

        decimal HourlyRate { get; set; }

        decimal AnnualSalary { get; set; }

        /// <summary>
        /// FrequencyOfPay values start at 1 (Weekly), so a default zero value matches no named
        /// member.
        /// </summary>
        FrequencyOfPay PayFrequency { get; set; }

        DateTime? StartDate { get; set; }

        /// <summary>
        /// Both employment dates are nullable and may be left unset.
        /// </summary>
        DateTime? TerminationDate { get; set; }

        EmploymentCategory EmploymentCategory { get; set; }

        EmploymentStatus Status { get; set; }

        Gender EmployeeGender { get; set; }

        /// <summary>
        /// This is nullable, so an employee may have no income stream set.
        /// </summary>
        IncomeStreamOptions? IncomeStream { get; set; }

        PaySlipDeliveryOptions PaySlipDelivery { get; set; }

        decimal BillingRate { get; set; }

        decimal CostPerHour { get; set; }

        decimal ExtraTax { get; set; }

        decimal TotalRebates { get; set; }

        decimal WithholdingVariationRate { get; set; }

        string OriginCountry { get; set; }

        string PaySlipEmail { get; set; }

        string SuperannuationFundMembershipNumber { get; set; }

        string TaxFileNumber { get; set; }

        DateTime? DateOfBirth { get; set; }

        bool IsNew { get; }

        /// <summary>
        /// Both collections are get-only, so pay lines and accruals are changed through the
        /// returned lists.
        /// </summary>
        IList<IEmployeePayrollDetailsLineBase> StandardPay { get; }

        IList<IEmployeePayrollDetailsEntitlementAccrual> EntitlementAccruals { get; }
    }
}
