/*
 * Maps a line type to a concrete PSAR line, handing each new line the payroll year and the four
 * lookup delegates captured at construction. Callers then only supply the type and the payment
 * summary.
 */
namespace VALNEVIK.Huxley.Services.PayrollAU.EventManagement.Psar
{
	using System;
	using Huxley.API.Entities;
	using Huxley.API.Entities.PayrollAU;
	using VALNEVIK.Huxley.Services.PayrollAU.EventManagement.Line;
	using VALNEVIK.Huxley.Utilities.Types;

	/// <summary>
	/// Its Create method serves as the line-making delegate that IndividualLines uses.
	/// </summary>
	public class LineFactory
    {
		private readonly int _payrollYear;
		private readonly Func<int?, IncomeType> _lookupIncomeType;
		private readonly Func<string, string, IReportablePaymentSummaryField> _lookupReportablePaymentSummaryField;
		private readonly Func<int, IEmployeePayrollDetails> _lookupEmployeePayrollDetails;
		private readonly Func<int, LookupContext.CardItem> _lookupCardItem;

		public LineFactory(int payrollYear, Func<int?, IncomeType> lookupIncomeType, Func<string, string, IReportablePaymentSummaryField> lookupReportablePaymentSummaryField, Func<int, IEmployeePayrollDetails> lookupEmployeePayrollDetails, Func<int, LookupContext.CardItem> lookupCardItem)
		{
			_payrollYear = payrollYear;
			_lookupIncomeType = lookupIncomeType;
			_lookupReportablePaymentSummaryField = lookupReportablePaymentSummaryField;
			_lookupEmployeePayrollDetails = lookupEmployeePayrollDetails;
			_lookupCardItem = lookupCardItem;
		}

		/// <summary>
		/// Individual and Fbt lines receive the same arguments. Any other type yields null, so a
		/// caller passing another type gets a null line rather than an exception.
		/// </summary>
		public PsarLine Create(LineType type, IEmployeePaymentSummary employeePaymentSummary)
		{
			switch (type)
			{
				case LineType.Individual:
					return new IndividualLine(employeePaymentSummary, _payrollYear, _lookupEmployeePayrollDetails, _lookupCardItem, _lookupIncomeType, _lookupReportablePaymentSummaryField);
				case LineType.Fbt:
					return new FbtLine(employeePaymentSummary, _payrollYear, _lookupEmployeePayrollDetails, _lookupCardItem, _lookupIncomeType, _lookupReportablePaymentSummaryField);
				default:
					return null;
			}
		}
    }
}
