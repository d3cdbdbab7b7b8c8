/*
 * Holds the company file's payroll settings as plain properties: the current year, the hours in a
 * work week, default payroll category ids for gross, federal, salary and hourly figures, and some
 * optional ids. Clone returns a copy made by the base CloneAs.
 */
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Entities
{
    /// <summary>
    /// A payroll settings of the company file.
    /// </summary>
    public class PayrollSettings : EntityBase, ISAPIPayrollSettings
    {
        public ISAPIPayrollSettings Clone()
        {
            return CloneAs<ISAPIPayrollSettings>();
        }

        public int CurrentYear { get; set; }

        public decimal HoursInWorkWeek { get; set; }

        public int DefaultGrossWagesPayrollCategoryId { get; set; }

        public int DefaultGrossHoursPayrollCategoryId { get; set; }

        public int DefaultFederalWagesPayrollCategoryId { get; set; }

        public int DefaultFederalHoursPayrollCategoryId { get; set; }

        public int DefaultSalaryWagesPayrollCategoryId { get; set; }

        public int DefaultHourlyWagesPayrollCategoryId { get; set; }

        /// <summary>
        /// Unlike the default payroll category ids, this id, the active pay run id and the active
        /// state payroll tax record id are nullable, so each can be left unset.
        /// </summary>
        public int? DefaultSuperannuationFundId { get; set; }

        public int? ActivePayRunId { get; set; }

        public SuperRateAssistantState SuperRateAssistantExecutionState { get; set; }

        public int RoundNetPay { get; set; }

        public string WithholdingPayerNumber { get; set; }

        public int? ActiveStatePayrollTaxRecordId { get; set; }
    }
}
