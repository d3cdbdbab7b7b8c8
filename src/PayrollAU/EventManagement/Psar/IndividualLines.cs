/*
 * Turns the payment summaries whose ids were picked out as individuals into PSAR lines, using a
 * line-making delegate and a dollar-lookup delegate from the caller. Each selected summary gives
 * an Individual line, followed at once by an FBT line when its two fringe-benefit amounts call for
 * a second summary.
 */
namespace VALNEVIK.Huxley.Services.PayrollAU.EventManagement.Psar
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using Huxley.API.Entities;
	using Huxley.API.Entities.PayrollAU;
	using VALNEVIK.Huxley.Services.PayrollAU.EventManagement.Line;
	using VALNEVIK.Huxley.Utilities;

	internal class IndividualLines
	{
		private readonly Func<LineType, IEmployeePaymentSummary, PsarLine> _createLine;
		private readonly Func<IEmployeePaymentSummary, string, string, int> _getDollars;

		public IndividualLines(Func<LineType, IEmployeePaymentSummary, PsarLine> createLine, Func<IEmployeePaymentSummary, string, string, int> getDollars)
		{
			_createLine = createLine;
			_getDollars = getDollars;
		}

		public IEnumerable<PsarLine> GetLines(
			List<int> individuals,
			IEnumerable<IEmployeePaymentSummary> employeePaymentSummaries)
		{
			// With no selected ids the summaries are not scanned at all.
			if (individuals.Count <= 0)
			{
				return Enumerable.Empty<PsarLine>();
			}

			var lines = new List<PsarLine>();

			// Output follows the order of the summaries, not of the id list; summaries whose id is
			// not in it are skipped.
			foreach (var employeePaymentSummary in employeePaymentSummaries.Where(employeePaymentSummary => individuals.Contains(employeePaymentSummary.Id)))
			{
				lines.Add(_createLine(LineType.Individual, employeePaymentSummary));

				if (RequiresTwoPaymentSummaries(employeePaymentSummary))
				{
					lines.Add(_createLine(LineType.Fbt, employeePaymentSummary));
				}
			}

			return lines;
		}

		/// <summary>
		/// Reads the reportable and exempt reportable fringe-benefit dollar amounts through the
		/// injected lookup, and lets PayrollUtility decide from those two numbers.
		/// </summary>
		private bool RequiresTwoPaymentSummaries(IEmployeePaymentSummary employeePaymentSummary)
		{
			var reportableFringeBenefit = _getDollars(employeePaymentSummary, "Reportable Fringe Benefit", "");
			var exemptReportableFringeBenefit = _getDollars(employeePaymentSummary, "Exempt Reportable Fringe Benefit", null);

			return PayrollUtility.RequiresTwoPaymentSummaries(reportableFringeBenefit, exemptReportableFringeBenefit);
		}
	}
}
