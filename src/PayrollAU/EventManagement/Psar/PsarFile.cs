/*
 * Builds a complete PSAR file from a set of employee payment summaries and the provider and
 * company details, doing all the work in the constructor. Each summary is first sorted by
 * employment basis into id lists for individuals, labour hire and eligible termination payments.
 * Those lists then drive the creation of the per-employee lines, which are joined with supplier,
 * payer and software header lines in a PsarFileBuilder. ToPsarFormat only renders what the
 * constructor built.
 */
namespace VALNEVIK.Huxley.Services.PayrollAU.EventManagement.Psar
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using Huxley.API.Entities;
	using Huxley.API.Entities.PayrollAU;
	using Huxley.API.ValueObjects;
	using VALNEVIK.Huxley.BusinessLayer.Entities;
	using VALNEVIK.Huxley.Services.PayrollAU.EventManagement.Line;
	using VALNEVIK.Huxley.Utilities.Types;

	internal class PsarFile
	{
		private readonly PsarFileBuilder _psarFileBuilder;
		/// <summary>
		/// These id lists are filled only by AddToLists and must be complete before any line list
		/// is built from them.
		/// </summary>
		private readonly List<int> _labourHires = new List<int>();
		private readonly List<int> _individuals = new List<int>();
		private readonly List<int> _eligibleTerminations = new List<int>();

		public PsarFile(
			string productName,
			int payrollYear,
			Func<int, ICard> lookupCard,
			string productVersion,
			Func<int, IEmployeePayrollDetails> lookupEmployeePayrollDetails,
			List<IEmployeePaymentSummary> employeePaymentSummaries,
			IPaymentSummaryProviderContactDetails paymentSummaryProviderContactDetails,
			IPaymentSummaryCompanyContactDetails paymentSummaryCompanyContactDetails,
			IPaymentSummaryProviderDetails paymentSummaryProviderDetails,
			IPaymentSummaryCompanyDetails paymentSummaryCompanyDetails,
			Func<string, string, IReportablePaymentSummaryField> lookupReportablePaymentSummaryField,
			Func<int, IEmployeePayrollDetails> employeePayrollDetails,
			Func<int, LookupContext.CardItem> lookupCardItem,
			Func<int?, IncomeType> lookupIncomeType,
			Func<int, EmploymentType> lookupEmploymentBasis)
		{
			var supplierAbn = GetSupplierAbn(paymentSummaryProviderContactDetails, paymentSummaryCompanyContactDetails);

			// This sorting pass has to finish before the three line lists below are built, because
			// they read the id lists it fills.
			foreach (var employeePaymentSummary in employeePaymentSummaries)
			{
				AddToLists(employeePaymentSummary, lookupEmploymentBasis);
			}

			// Individual lines use the employeePayrollDetails delegate, while labour hire and ETP
			// lines use lookupEmployeePayrollDetails; the caller passes the two separately.
			var individualLines = GetIndividualLines(_individuals, lookupReportablePaymentSummaryField, payrollYear, employeePaymentSummaries, employeePayrollDetails, lookupCardItem, lookupIncomeType, LookupDollars(lookupReportablePaymentSummaryField));
			var labourHireLines = GetLabourHireLines(_labourHires, lookupCard, lookupEmployeePayrollDetails, lookupReportablePaymentSummaryField, payrollYear, employeePaymentSummaries);
			var etpLines = GetEtpLines(_eligibleTerminations, lookupCard, lookupEmployeePayrollDetails, lookupReportablePaymentSummaryField, payrollYear, employeePaymentSummaries);

			// Header lines are made after the employee lines but still come first in the output,
			// because PsarFileBuilder fixes the order.
			var supplierLine1 = new SupplierLine1(supplierAbn, payrollYear);
			var supplierLine2 = new SupplierLine2(paymentSummaryProviderContactDetails, paymentSummaryProviderDetails, paymentSummaryCompanyDetails, paymentSummaryCompanyContactDetails);
			var supplierLine3 = new SupplierLine3(paymentSummaryProviderContactDetails, paymentSummaryProviderDetails, paymentSummaryCompanyDetails, paymentSummaryCompanyContactDetails);
			var payerIdentityLine = new PayerIdentityLine(payrollYear, paymentSummaryCompanyContactDetails, paymentSummaryCompanyDetails);

			_psarFileBuilder = new PsarFileBuilder(supplierLine1, supplierLine2, supplierLine3, payerIdentityLine, new SoftwareLine(productName, productVersion), individualLines, labourHireLines, etpLines);
		}

		/// <summary>
		/// Wraps the field lookup into the dollar delegate that IndividualLines needs. The field is
		/// resolved from the name and generated name, then LineHelper reads its dollar value from
		/// the summary's own lines.
		/// </summary>
		private static Func<IEmployeePaymentSummary, string, string, int> LookupDollars(Func<string, string, IReportablePaymentSummaryField> lookupReportablePaymentSummaryField)
		{
			return (employeePaymentSummary, name, generatedName) =>
			{
				var reportablePaymentSummaryField = IndividualLine.GetReportablePaymentSummaryField(lookupReportablePaymentSummaryField, name, generatedName);

				return LineHelper.GetDollars(employeePaymentSummary.Lines, reportablePaymentSummaryField);
			};
		}

		private static IEnumerable<PsarLine> GetIndividualLines(
			List<int> individuals,
			Func<string, string, IReportablePaymentSummaryField> lookupReportablePaymentSummaryField,
			int payrollYear,
			IEnumerable<IEmployeePaymentSummary> employeePaymentSummaries,
			Func<int, IEmployeePayrollDetails> lookupEmployeePayrollDetails,
			Func<int, LookupContext.CardItem> lookupCardItem,
			Func<int?, IncomeType> lookupIncomeType,
			Func<IEmployeePaymentSummary, string, string, int> lookupDollars)
		{
			// Create is passed as a method-group delegate, so IndividualLines can make Individual
			// or Fbt lines without holding the lookups itself.
			Func<LineType, IEmployeePaymentSummary, PsarLine> lineFactory = new LineFactory(
				payrollYear,
				lookupIncomeType,
				lookupReportablePaymentSummaryField,
				lookupEmployeePayrollDetails,
				lookupCardItem).Create;

			var individualLines = new IndividualLines(lineFactory, lookupDollars);

			return individualLines.GetLines(individuals, employeePaymentSummaries);
		}

		private static IEnumerable<PsarLine> GetEtpLines(
			List<int> eligibleTerminations,
			Func<int, ICard> lookupCard,
			Func<int, IEmployeePayrollDetails> lookupEmployeePayrollDetails,
			Func<string, string, IReportablePaymentSummaryField> lookupReportablePaymentSummaryField,
			int payrollYear,
			IEnumerable<IEmployeePaymentSummary> employeePaymentSummaries)
		{
			// An empty id list gives an empty result without scanning the summaries.
			var etpLines = new List<PsarLine>();

			if (eligibleTerminations.Count > 0)
			{
				var etpSummaries = employeePaymentSummaries.Where(employeePaymentSummary => eligibleTerminations.Contains(employeePaymentSummary.Id));

				foreach (var employeePaymentSummary in etpSummaries)
				{
					// Each line needs the employee's card, reached through the EmployeeId on the
					// payroll details.
					var employeePayrollDetails = lookupEmployeePayrollDetails(employeePaymentSummary.EmployeePayrollDetailsId);
					var cardForEmployee = lookupCard(employeePayrollDetails.EmployeeId);

					etpLines.Add(new EmploymentTerminationPaymentLine(employeePayrollDetails, cardForEmployee, lookupReportablePaymentSummaryField, employeePaymentSummary, payrollYear));
				}
			}

			return etpLines;
		}

		/// <summary>
		/// Works like GetEtpLines, but makes LabourHireLine objects from the labour hire ids.
		/// </summary>
		private static IEnumerable<PsarLine> GetLabourHireLines(List<int> labourHires, Func<int, ICard> lookupCard, Func<int, IEmployeePayrollDetails> lookupEmployeePayrollDetails, Func<string, string, IReportablePaymentSummaryField> lookupReportablePaymentSummaryField, int payrollYear, IEnumerable<IEmployeePaymentSummary> employeePaymentSummaries)
		{
			var labourHireLines = new List<PsarLine>();

			if (labourHires.Count > 0)
			{
				var labourHireSummaries = employeePaymentSummaries.Where(employeePaymentSummary => labourHires.Contains(employeePaymentSummary.Id));

				foreach (var employeePaymentSummary in labourHireSummaries)
				{
					var employeePayrollDetails = lookupEmployeePayrollDetails(employeePaymentSummary.EmployeePayrollDetailsId);
					var cardForEmployee = lookupCard(employeePayrollDetails.EmployeeId);

					labourHireLines.Add(new LabourHireLine(employeePayrollDetails, cardForEmployee, lookupReportablePaymentSummaryField, employeePaymentSummary, payrollYear));
				}
			}

			return labourHireLines;
		}

		/// <summary>
		/// Files a summary under one or more id lists by its employment basis. Summaries with any
		/// other basis, or with no line above zero, are left out of the file.
		/// </summary>
		private void AddToLists(IEmployeePaymentSummary employeePaymentSummary, Func<int, EmploymentType> lookupEmploymentBasis)
		{
			var employmentBasis = lookupEmploymentBasis(employeePaymentSummary.EmployeePayrollDetailsId);

			switch (employmentBasis)
			{
				case EmploymentType.Individual:
					// Only lines with an amount above zero count here; zero and negative amounts
					// play no part in sorting.
					var individualPaymentSummaryFields = employeePaymentSummary.Lines.ToList().Where(e => e.Amount > 0).ToList();
					var individualsThatHaveValue = individualPaymentSummaryFields.Any();

					if (individualsThatHaveValue)
					{
						// ETP fields are the positive reportable fields whose name contains "ETP",
						// matched case-sensitively by ordinal comparison.
						var paymentSummaryFields = individualPaymentSummaryFields.OfType<ReportableEmployeePaymentSummaryField>().ToList().Where(e => e.ReportablePaymentSummaryField.Name.IndexOf("ETP", StringComparison.Ordinal) >= 0).ToList();
						// A summary counts as an individual when at least one positive line is not
						// an ETP field, and this includes positive lines that are not reportable
						// fields at all. For example, three positive lines of which two are named
						// with ETP compare as 3 against 2, so the summary is added here and may
						// also be added below.
						if (individualPaymentSummaryFields.Count() != paymentSummaryFields.Count())
						{
							_individuals.Add(employeePaymentSummary.Id);
						}

						// A summary can land in both lists. It is listed as a termination only
						// when it has ETP information and at least one positive ETP field.
						if (employeePaymentSummary.EtpInformation != null && paymentSummaryFields.Count > 0)
						{
							_eligibleTerminations.Add(employeePaymentSummary.Id);
						}
					}

					break;
				case EmploymentType.Labour:
					// A labour hire summary needs only one positive line, with no ETP split.
					var labourHireHasValue = employeePaymentSummary.Lines.ToList().Any(e => e.Amount > 0);

					if (labourHireHasValue)
					{
						_labourHires.Add(employeePaymentSummary.Id);
					}

					break;
			}
		}

		/// <summary>
		/// Provider details, when not null, decide the ABN even if their AbnOrWpn is null, which
		/// gives an empty string instead of falling back to the company.
		/// </summary>
		private static string GetSupplierAbn(IPaymentSummaryProviderContactDetails providerContactDetails, IPaymentSummaryCompanyContactDetails companyContactDetails)
		{
			return providerContactDetails != null ? providerContactDetails.AbnOrWpn ?? string.Empty : companyContactDetails.AbnOrWpn ?? string.Empty;
		}

		public string ToPsarFormat()
		{
			return _psarFileBuilder.ToPsarFormat();
		}
	}
}
