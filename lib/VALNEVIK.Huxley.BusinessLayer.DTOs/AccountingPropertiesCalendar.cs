using System;

namespace VALNEVIK.Huxley.BusinessLayer.DTOs
{
    public static class AccountingPropertiesCalendar
    {
        /// <summary>
        /// The financial year named currentFiscalYear ends with lastFiscalMonth of that year; it starts the month
        /// after lastFiscalMonth a year earlier (July 2023 for June 2024; January 2024 for December 2024).
        /// </summary>
        public static DateTime StartOfFinancialYear(int currentFiscalYear, int lastFiscalMonth)
        {
            if (currentFiscalYear < 2 || lastFiscalMonth < 1 || lastFiscalMonth > 12)
            {
                return DateTime.MinValue;
            }
            return new DateTime(currentFiscalYear, lastFiscalMonth, 1).AddMonths(1).AddYears(-1);
        }
    }
}
