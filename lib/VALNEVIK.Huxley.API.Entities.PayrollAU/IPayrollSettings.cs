/*
 * Holds the company file's payroll settings: the current payroll year, the hours in a work week,
 * default wages and hours categories, a default super fund, the active pay run and state payroll
 * tax record, and net pay rounding.
 */
using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    /// <summary>
    /// A payroll settings of the company file.
    /// </summary>
    public interface IPayrollSettings : IAggregateRoot
    {
        int Id { get; }

        int CurrentYear { get; set; }

        decimal HoursInWorkWeek { get; set; }

        int DefaultGrossWagesPayrollCategoryId { get; set; }

        int DefaultGrossHoursPayrollCategoryId { get; set; }

        int DefaultFederalWagesPayrollCategoryId { get; set; }

        int DefaultFederalHoursPayrollCategoryId { get; set; }

        int DefaultSalaryWagesPayrollCategoryId { get; set; }

        int DefaultHourlyWagesPayrollCategoryId { get; set; }

        int? DefaultSuperannuationFundId { get; set; }

        /// <summary>
        /// This id, the default fund and the state payroll tax record are nullable and may be
        /// unset.
        /// </summary>
        int? ActivePayRunId { get; set; }

        SuperRateAssistantState SuperRateAssistantExecutionState { get; set; }

        int RoundNetPay { get; set; }

        string WithholdingPayerNumber { get; set; }

        int? ActiveStatePayrollTaxRecordId { get; set; }
    }
}
