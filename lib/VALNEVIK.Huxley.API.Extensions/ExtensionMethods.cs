using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API.Entities.PayrollAU;

namespace VALNEVIK.Huxley.API.Extensions
{
    public static class ExtensionMethods
    {
        /// <summary>Whether the value is one of the values given.</summary>
        public static bool In<T>(this T value, params T[] values)
        {
            return values.Contains(value);
        }

        public static HashSet<T> ToSet<T>(this IEnumerable<T> source)
        {
            return new HashSet<T>(source);
        }

        /// <summary>
        /// The net pay of a pay's lines: the wages (salary and hourly) less the tax, the deductions and the
        /// superannuation deductions. Entitlements, employer expenses and employer super leave it unchanged.
        /// </summary>
        public static decimal NetPay(this IEnumerable<IEmployeePaymentEventLineBase> lines)
        {
            decimal net = 0;
            foreach (var line in lines.OfType<IEmployeePaymentEventFinancialLine>())
            {
                if (line is IEmployeePaymentEventFinancialAndHourlyLine)
                {
                    net += line.Amount.Value;
                }
                else if (line is IEmployeePaymentEventTaxLine || line is IEmployeePaymentEventDeductionLine
                    || line is IEmployeePaymentEventSuperannuationDeductionBeforeTaxLine || line is IEmployeePaymentEventSuperannuationDeductionAfterTaxLine)
                {
                    net -= line.Amount.Value;
                }
            }
            return net;
        }

        /// <summary>The net pay of the template's lines, worked out as for a pay.</summary>
        public static decimal CalculatedNetAmount(this IEmployeePaymentTemplate template)
        {
            decimal net = 0;
            foreach (var line in template.Lines.OfType<IEmployeePaymentTemplateFinancialLine>())
            {
                if (line is IEmployeePaymentTemplateFinancialAndHourlyLine)
                {
                    net += line.Amount.Value;
                }
                else if (line is IEmployeePaymentTemplateTaxLine || line is IEmployeePaymentTemplateDeductionLine
                    || line is IEmployeePaymentTemplateSuperannuationDeductionBeforeTaxLine || line is IEmployeePaymentTemplateSuperannuationDeductionAfterTaxLine)
                {
                    net -= line.Amount.Value;
                }
            }
            return net;
        }
    }
}
