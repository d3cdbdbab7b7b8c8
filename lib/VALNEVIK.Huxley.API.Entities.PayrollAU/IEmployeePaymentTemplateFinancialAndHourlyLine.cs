using System;

namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    /// <summary>A wages line: an amount for hours worked in a period.</summary>
    public interface IEmployeePaymentTemplateFinancialAndHourlyLine : IEmployeePaymentTemplateFinancialLine, IEmployeePaymentTemplateHourlyLine
    {
    }
}
