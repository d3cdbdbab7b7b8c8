/*
 * Produces the text of a payment summary report file for one payment summary session.
 * AddErsFileContent resolves the session's reporting specification and its data template, then
 * gathers summaries, payroll details, cards and tax tables through LookupContext. It turns those
 * collections into lookup functions and passes them, with template details and service lookups, to
 * PsarFile, whose ToPsarFormat output is returned. The static lookup builders return closures over
 * the collections they are given and search them linearly on each call. Services are created on
 * first use and cached in fields.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.API.Services.PayrollAU;
using VALNEVIK.Huxley.Presentation.API;
using VALNEVIK.Huxley.Presentation.API.PresentationEntities;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.Services.Core;
using VALNEVIK.Huxley.ServiceModel;
using VALNEVIK.Huxley.Services.PayrollAU.EventManagement.Psar;
using VALNEVIK.Huxley.Utilities.Types;
using VALNEVIK.Huxley.API.Services.Core;

namespace VALNEVIK.Huxley.Services.PayrollAU.EventManagement
{
    #region Electronic Reporting Specification File

    [RegisterProfiledType(typeof(IElectronicReportingSpecificationFileService), ProductCode.None, ComplianceRegion.None)]
    [EndpointContract(typeof(IElectronicReportingSpecificationFileService))]
    public class ElectronicReportingSpecificationFileService : Service, IElectronicReportingSpecificationFileService
    {
        private IElectronicReportingSpecificationService _electronicReportingSpecificationService;
        private IElectronicReportingSpecificationDataTemplateService _electronicReportingSpecificationDataTemplateService;
        private IEmployeePaymentSummaryService _employeePaymentSummaryService;
        private IEmployeePayrollDetailsService _employeePayrollDetailsService;
        private ICardService _cardService;

        public ElectronicReportingSpecificationFileService(ICompanyFile cf)
            : base(cf)
        {
        }

        private IElectronicReportingSpecificationService ElectronicReportingSpecificationService
        {
            get { return _electronicReportingSpecificationService ?? (_electronicReportingSpecificationService = CompanyFile.Application.CreateService<IElectronicReportingSpecificationService>(CompanyFile)); }
        }

        private IElectronicReportingSpecificationDataTemplateService ElectronicReportingSpecificationDataTemplateService
        {
            get { return _electronicReportingSpecificationDataTemplateService ?? (_electronicReportingSpecificationDataTemplateService = CompanyFile.Application.CreateService<IElectronicReportingSpecificationDataTemplateService>(CompanyFile)); }
        }

        private IEmployeePaymentSummaryService EmployeePaymentSummaryService
        {
            get { return _employeePaymentSummaryService ?? (_employeePaymentSummaryService = CompanyFile.Application.CreateService<IEmployeePaymentSummaryService>(CompanyFile)); }
        }

        private IEmployeePayrollDetailsService EmployeePayrollDetailsService
        {
            get { return _employeePayrollDetailsService ?? (_employeePayrollDetailsService = CompanyFile.Application.CreateService<IEmployeePayrollDetailsService>(CompanyFile)); }
        }

        private ICardService CardService
        {
            get { return _cardService ?? (_cardService = CompanyFile.Application.CreateService<ICardService>(CompanyFile)); }
        }

        /// <summary>
        /// selectedEmployeePaymentSummary defaults to null and is handed to
        /// LookupContext.CreateContext unchanged.
        /// </summary>
        public string AddErsFileContent(IPaymentSummarySession paymentSummarySession, string productName, List<int> selectedEmployeePaymentSummary = null)
        {
            var electronicReportingSpecification = ElectronicReportingSpecificationService.GetItemById(paymentSummarySession.ElectronicReportingSpecificationId);

            // A missing specification or data template throws NoNullAllowedException before any
            // lookup data is loaded.
            if (electronicReportingSpecification == null)
            {
                throw new NoNullAllowedException();
            }

            var electronicReportingSpecificationDataTemplate = ElectronicReportingSpecificationDataTemplateService.GetItemById(electronicReportingSpecification.ElectronicReportingSpecificationDataTemplateId);

            if (electronicReportingSpecificationDataTemplate == null)
            {
                throw new NoNullAllowedException();
            }

            var version = CompanyFile.Application.Version.ToString();
            var lookupContext = LookupContext.CreateContext(EmployeePaymentSummaryService, EmployeePayrollDetailsService, CompanyFile.Application.CreateService<IPresentationLookupService>(CompanyFile), paymentSummarySession.Id, selectedEmployeePaymentSummary);
            // Materialised once, so the income type closure searches a list rather than re-running
            // the source enumeration on every call.
            var taxTables = lookupContext.TaxTables.ToList();

            var employeePayrollDetailsLookup = LookupEmployeePayrollDetails(lookupContext.Details);
            var cardItemLookup = LookupCardItem(lookupContext.Cards);
            var incomeTypeLookup = LookupIncomeType(taxTables);
            var employmentBasisLookup = LookupEmploymentBasis(lookupContext.Details);

            // PsarFile receives service GetItemById methods and the template's
            // GetReportablePaymentSummaryField as delegates, alongside the lookup closures built
            // above.
            var psarFile = new PsarFile(productName, paymentSummarySession.PayrollYear,
                CardService.GetItemById, version, EmployeePayrollDetailsService.GetItemById, lookupContext.Summaries.ToList(),
                electronicReportingSpecificationDataTemplate.ProviderContactDetails,
                electronicReportingSpecificationDataTemplate.ContactDetails, electronicReportingSpecificationDataTemplate.ProviderDetails,
                electronicReportingSpecificationDataTemplate.CompanyDetails, electronicReportingSpecificationDataTemplate.GetReportablePaymentSummaryField,
                employeePayrollDetailsLookup, cardItemLookup, incomeTypeLookup, employmentBasisLookup);

            return psarFile.ToPsarFormat();
        }

        /// <summary>
        /// The parameter is named employeeId but is matched against card Id. First throws
        /// InvalidOperationException when no card has that id.
        /// </summary>
        public static Func<int, LookupContext.CardItem> LookupCardItem(IEnumerable<LookupContext.CardItem> cardItems)
        {
            return employeeId => cardItems.First(x => x.Id == employeeId);
        }

        /// <summary>
        /// Returns "H" when the tax table is one of the working holiday maker tables. Otherwise it
        /// returns "S", which includes a null id and an id with no matching table.
        /// </summary>
        public static Func<int?, IncomeType> LookupIncomeType(IEnumerable<ITaxTableLookup> taxTables)
        {
            return taxTableId => IsWorkingHolidayMaker(taxTables, taxTableId) ? new IncomeType("H") : new IncomeType("S");
        }

        /// <summary>
        /// Uses First, so a missing id throws InvalidOperationException and duplicate ids resolve
        /// to the earliest match.
        /// </summary>
        public static Func<int, IEmployeePayrollDetails> LookupEmployeePayrollDetails(IEnumerable<IEmployeePayrollDetails> employeePayrollDetails)
        {
            return employeePayrollDetailsId => employeePayrollDetails.First(x => x.Id == employeePayrollDetailsId);
        }

        /// <summary>
        /// Uses Single, so it throws when the id is missing and also when it appears more than
        /// once, unlike LookupEmployeePayrollDetails.
        /// </summary>
        public static Func<int, EmploymentType> LookupEmploymentBasis(IEnumerable<IEmployeePayrollDetails> allEmployeePayrollDetails)
        {
            return employeePayrollDetailsId => allEmployeePayrollDetails.Single(x => x.Id == employeePayrollDetailsId).EmploymentBasis;
        }

        /// <summary>
        /// The description test is an exact, case-sensitive match against three fixed strings; any
        /// other description counts as not a working holiday maker.
        /// </summary>
        private static bool IsWorkingHolidayMaker(IEnumerable<ITaxTableLookup> taxTables, int? taxTableId)
        {
            if (!taxTableId.HasValue)
            {
                return false;
            }

            var taxTable = taxTables.FirstOrDefault(a => a.Id == taxTableId.Value);

            return taxTable != null && (taxTable.Description == "Working Holiday Maker" || taxTable.Description == "No Tax File Number Working Holiday Maker" || taxTable.Description == "Working Holiday Maker - Not Registered");
        }
    }

    #endregion
}
