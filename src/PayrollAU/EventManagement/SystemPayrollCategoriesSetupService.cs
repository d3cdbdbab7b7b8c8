/*
 * Builds and saves an electronic reporting specification data template for payment summaries, then
 * registers reporting specifications for the saved item.
 * AddElectronicReportingSpecificationAndTemplate drives the steps in order: it fills fixed company
 * and contact details, adds one field line per entry of three parallel arrays plus three special
 * fields, and links the PAYG Withholding tax payroll category to the "Total Tax Withheld" line.
 * The linking step needs the field lines to exist already. The template is inserted only once all
 * of these are in place, and the returned Id is passed to the SAPI specification service.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.API.Services.PayrollAU;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.Services.API.PayrollAU.Services;
using System;
using System.Linq;

namespace VALNEVIK.Huxley.Services.PayrollAU.EventManagement
{
    /// <summary>
    /// Each public call creates its own services from the stored company file, so no template state
    /// is kept between calls.
    /// </summary>
    internal class SystemPayrollCategoriesSetupService
    {
        private readonly ICompanyFile _companyFile;

        public SystemPayrollCategoriesSetupService(ICompanyFile companyFile)
        {
            if (companyFile == null)
            {
                throw new ArgumentNullException(nameof(companyFile));
            }

            _companyFile = companyFile;
        }

        /// <summary>
        /// payrollYear only affects the descriptions of the three accrued lump sum E lines. The
        /// template has to be inserted first, because InsertReportingSpecifications takes the Id
        /// that InsertItem returns.
        /// </summary>
        public void AddElectronicReportingSpecificationAndTemplate(int payrollYear)
        {
            var ersService = _companyFile.Application.CreateService<IElectronicReportingSpecificationDataTemplateService>(_companyFile);
            var template = ersService.GetNewItem();

            AddCompanyDetails(ersService, template);
            AddPaymentSummaryFields(ersService, template, payrollYear);
            // This must run after AddPaymentSummaryFields, because it looks up the "Total Tax
            // Withheld" line by name with Single and would throw if that line were missing.
            AddPaymentSummaryFieldPayrollCategoryReferencesToTemplate(ersService, template);

            var specification = ersService.InsertItem(template);
            _companyFile.Application.CreateService<ISAPIElectronicReportingSpecificationService>(_companyFile).InsertReportingSpecifications(specification.Id);
        }

        private void AddPaymentSummaryFieldPayrollCategoryReferencesToTemplate(IElectronicReportingSpecificationDataTemplateService ersDataTemplateservice, IElectronicReportingSpecificationDataTemplate template)
        {
            var payrollCategoryService = _companyFile.Application.CreateService<ITaxPayrollCategoryService>(_companyFile);
            var all = payrollCategoryService.GetAllItems();
            // SingleOrDefault returns null when no category has this description, and the link is
            // then skipped. It throws if two or more categories share the description.
            var payGWithholding = all.SingleOrDefault(e => e.Description == "PAYG Withholding");
            if (payGWithholding != null)
            {
                var payGWithholdingPayrollCategoryId = payGWithholding.Id;
                IStandardPaymentSummaryFieldPayrollCategoryRef paymentSummaryFieldPayrollCategoryRef = ersDataTemplateservice.GetNewStandardPaymentSummaryFieldPayrollCategoryRef();
                paymentSummaryFieldPayrollCategoryRef.PayrollCategoryTypeEnum = StandardPaymentSummaryFieldPayrollCategoryType.PAYGWithholding;
                paymentSummaryFieldPayrollCategoryRef.PayrollCategoryId = payGWithholdingPayrollCategoryId;
                // Single finds exactly one match because the name list holds "Total Tax Withheld"
                // once. That entry is at index 28 and is not nameable, so it is built as a
                // standard field and the cast to the concrete entity holds.
                BusinessLayer.Entities.StandardPaymentSummaryField fieldTotalTaxWithheld = (BusinessLayer.Entities.StandardPaymentSummaryField)template.Lines.Single(l => l.Name == "Total Tax Withheld");
                fieldTotalTaxWithheld.RelatedPayrollCategories.Add(paymentSummaryFieldPayrollCategoryRef);
            }
        }

        private static void AddCompanyDetails(IElectronicReportingSpecificationDataTemplateService ersDataTemplateService, IElectronicReportingSpecificationDataTemplate template)
        {
            IPaymentSummaryCompanyDetails paymentSummaryCompanyDetails = ersDataTemplateService.GetNewCompanyDetails();
            paymentSummaryCompanyDetails.CompanyName = "HuxleyRemove";
            paymentSummaryCompanyDetails.StreetAddress1 = "Empty";
            paymentSummaryCompanyDetails.City = "Empty";
            paymentSummaryCompanyDetails.State = "VIC";
            paymentSummaryCompanyDetails.Postcode = "3000";
            template.CompanyDetails = paymentSummaryCompanyDetails;

            IPaymentSummaryCompanyContactDetails paymentSummaryCompanyContactDetails = ersDataTemplateService.GetNewCompanyContactDetails();
            paymentSummaryCompanyContactDetails.Name = "HuxleyRemove";
            paymentSummaryCompanyContactDetails.Phone = "02 9999 9999";
            paymentSummaryCompanyContactDetails.AbnOrWpn = "62 745 203 911";
            template.ContactDetails = paymentSummaryCompanyContactDetails;
        }

        private static void AddPaymentSummaryFields(IElectronicReportingSpecificationDataTemplateService ersDataTemplateService, IElectronicReportingSpecificationDataTemplate template, int year)
        {
            // The three arrays are indexed together and must keep the same length of 32. The loop
            // is bounded by the name list, so a shorter description or nameable array would throw
            // IndexOutOfRangeException.
            var nameList = GetFieldNameList();
            var descriptionList = GetFieldDescriptionList(year);
            var nameableList = GetNameableList();
            for (int i = 0; i < nameList.Count(); i++)
            {
                if (nameableList[i])
                {
                    var nameableField = ersDataTemplateService.GetNewNameablePaymentSummaryField(nameList[i], descriptionList[i]);
                    template.Lines.Add(nameableField);
                }
                else
                {
                    var standardField = ersDataTemplateService.GetNewStandardPaymentSummaryField(nameList[i], descriptionList[i]);
                    template.Lines.Add(standardField);
                }
            }

            // These three fields are added after the loop, with no descriptions, and each is built
            // by its own factory method.
            ISuperannuationPaymentSummaryField superannuationSummaryField = ersDataTemplateService.GetNewSuperannuationPaymentSummaryField("Reportable Superannuation", string.Empty);
            template.Lines.Add(superannuationSummaryField);
            IFringeBenefitPaymentSummaryField fringeBenefitSummaryField = ersDataTemplateService.GetNewFringeBenefitPaymentSummaryField("Reportable Fringe Benefit", string.Empty);
            template.Lines.Add(fringeBenefitSummaryField);
            IExemptFringeBenefitPaymentSummaryField exemptFringeBenefitSummaryField = ersDataTemplateService.GetNewExemptFringeBenefitPaymentSummaryField("Exempt Reportable Fringe Benefit", string.Empty);
            template.Lines.Add(exemptFringeBenefitSummaryField);
        }

        /// <summary>
        /// Names may repeat: "Lump Sum Payments A" appears twice and "Lump Sum Payments E" three
        /// times. The matching descriptions tell those lines apart.
        /// </summary>
        private static string[] GetFieldNameList()
        {
            return new[] { "Gross Payments", "Allowance 1", "Allowance 2", "Allowance 3", "Allowance 4", "Allowance 5", "Allowance 6", "Allowance 7",
                "Allowance 8", "Allowance 9", "Lump Sum Payments A", "Lump Sum Payments A", "Lump Sum Payments B", "Lump Sum Payments D", "Lump Sum Payments E", "Lump Sum Payments E",
                "Lump Sum Payments E", "Work Place Giving 1", "Work Place Giving 2", "Work Place Giving 3", "Deduction 1 - Union Fees", "Deduction 2 - Prof Assoc", "Deduction 3", "Deduction 4",
                "Deduction 5", "Deduction 6", "CDEP Salary or Wages", "Exempt Foreign Income", "Total Tax Withheld", "ETP - Taxable component", "ETP - Tax free component", "ETP - Tax Withheld" };
        }

        private static string[] GetFieldDescriptionList(int year)
        {
            // For example, year 2020 gives "Accrued in 2018-2019", "Accrued in 2017-2018" and
            // "Accrued prior to 1/7/2017". Positions 14 to 16 line up with the three "Lump Sum
            // Payments E" names.
            string twoYearsAgo = string.Format("Accrued in {0}-{1}", year - 2, year - 1);
            string threeYearsAgo = string.Format("Accrued in {0}-{1}", year - 3, year - 2);
            string yearBeforeThat = string.Format("Accrued prior to 1/7/{0}", year - 3);
            return new[] { "", "", "", "", "", "", "", "", "", "", "Termination", "Redundancy", "", "",
                twoYearsAgo, threeYearsAgo, yearBeforeThat, "", "", "", "",
                "", "", "", "", "", "", "", "", "", "", "" };
        }

        /// <summary>
        /// True marks the lines built as nameable fields: the nine allowances (indices 1–9) and
        /// workplace giving plus deductions (17–25). Every other line is built as a standard field.
        /// </summary>
        private static bool[] GetNameableList()
        {
            return new[] { false, true, true, true, true, true, true, true,
                    true, true, false, false, false, false, false, false,
                    false, true, true, true, true, true, true, true,
                    true, true, false, false, false, false, false, false };
        }
    }
}
