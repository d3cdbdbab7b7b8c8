/*
 * Computes how much activity a payment event line represents. The extension checks the line's type
 * in order: financial lines yield their amount, entitlement lines yield their hours minus hours on
 * hourly wages lines linked to the same entitlement category, and hourly lines yield their hours.
 * Any other line type throws. A small read-only struct pairs a payroll category type and id with
 * such an activity figure.
 */
using System;
using System.Linq;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.Services.API.PayrollAU.Messages;

namespace Huxley.Services.PayrollAU.EventManagement
{
    /// <summary>
    /// Immutable value type whose fields are set only by the constructor, so copies never diverge
    /// after creation.
    /// </summary>
    internal struct PayrollCategoryActivity
    {
        private readonly PayrollCategoryType _payrollCategoryType;
        private readonly int _payrollCategoryId;
        private readonly decimal _activity;

        public PayrollCategoryActivity(PayrollCategoryType payrollCategoryType, int payrollCategoryId, decimal activity)
        {
            _payrollCategoryType = payrollCategoryType;
            _payrollCategoryId = payrollCategoryId;
            _activity = activity;
        }

        public decimal Activity => _activity;

        public int PayrollCategoryId => _payrollCategoryId;

        public PayrollCategoryType PayrollCategoryType => _payrollCategoryType;
    }

    internal static class EmployeePayrollCategoryRegisterCalculationExtensions
    {
        /// <summary>
        /// Type checks run in this order, so a line that implements more than one of these
        /// interfaces is measured by the first match.
        /// </summary>
        public static decimal LineActivity(this IEmployeePaymentEventLineBase line, IEmployeePaymentEvent item)
        {
            var financialLine = line as IEmployeePaymentEventFinancialLine;

            if (financialLine != null)
            {
                return financialLine.Amount.Value;
            }

            var entitlementLine = line as IEmployeePaymentEventEntitlementLine;

            if (entitlementLine != null)
            {
                //Use the linked HourlyWages line
                var linkedHours =
                    item.Lines.OfType<IEmployeePaymentEventHourlyWagesLine>()
                        .Where(
                            hwl =>
                                hwl.EntitlementPayrollCategoryId.HasValue &&
                                hwl.EntitlementPayrollCategoryId.Value ==
                                entitlementLine.EntitlementPayrollCategoryId).Sum(a => a.Hours);
                // Hours on linked wages lines are subtracted to avoid counting them twice. For
                // example, an entitlement line of 10 hours with linked wages lines of 3 and 4
                // hours yields 3, and with no linked lines the Sum is 0, so it yields the full 10.
                return entitlementLine.Hours - linkedHours;
            }
            var hourly = line as IEmployeePaymentEventHourlyLine;

            if (hourly != null)
            {
                return hourly.Hours;
            }
            // Reached for any line that is not financial, entitlement or hourly.
            throw new ArgumentException("Line Type should not exist");
        }
    }
}
