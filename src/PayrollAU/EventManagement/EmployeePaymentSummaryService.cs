/*
 * Builds and recalculates per-employee payment summaries for a payment summary session in the AU
 * payroll module. GetEmployeePaymentSummaries returns the stored summaries together with new,
 * unsaved ones for employees the repository reports as not yet having one.
 * CalculateGeneratedAmounts follows the chain session → electronic reporting specification → data
 * template, aligns the summary's lines with the template lines, and then recomputes each line's
 * generated amount from the employee's payroll category registers for the session's payroll year,
 * keeping any manual override. Repositories are either injected or resolved lazily from the
 * company file and cached in private fields. The session-wide totals and checks are handed to the
 * repository.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.ServiceModel;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.API.Services.PayrollAU;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.BusinessLayer.Payroll;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;
using VALNEVIK.Huxley.Services.API.PayrollAU.Services;
using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.Services.Core;
using VALNEVIK.Huxley.VersionIndependent.Utilities;
using VALNEVIK.Huxley.VersionIndependent.Utilities.Logging;
using VALNEVIK.Huxley.API.Services;
using VALNEVIK.Huxley.Utilities;
using VALNEVIK.Huxley.Utilities.General;

namespace VALNEVIK.Huxley.Services.PayrollAU.EventManagement
{
    [RegisterProfiledTypeAttribute(typeof(IEmployeePaymentSummaryService), ProductCode.CommonComponents, ComplianceRegion.AU_Specific)]
    [EndpointContract(typeof(IIntEmployeePaymentSummaryService))]
    public class EmployeePaymentSummaryService : BusinessObjectService<IEmployeePaymentSummary, ISAPIEmployeePaymentSummary>, ISAPIEmployeePaymentSummaryService
    {
        /// <summary>
        /// Shared by all instances and used only to log failures in
        /// GetEmployeePaymentSummaryAdditionalInfo.
        /// </summary>
        private readonly static ILogger _logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Leaves all three repository fields null, so each lazy property below resolves its
        /// repository on first use.
        /// </summary>
        public EmployeePaymentSummaryService(ICompanyFile cf) : base(cf) {}

        /// <summary>
        /// Any repository passed as null falls back to lazy resolution, so callers can inject only
        /// the ones they need.
        /// </summary>
        public EmployeePaymentSummaryService(
            ICompanyFile cf, 
            IEmployeePaymentSummaryRepository repository, 
            IEmployeePayrollDetailsRepository employeePayrollDetailsRepository = null,
            IPaymentSummarySessionRepository paymentSummarySessionRepository = null) : base(cf)
        {
            _employeePaymentSummaryRepository = repository;
            _employeePayrollDetailsRepository = employeePayrollDetailsRepository;
            _paymentSummarySessionRepository = paymentSummarySessionRepository;
        }

        private IEmployeePaymentSummaryRepository _employeePaymentSummaryRepository;   
        
        /// <summary>
        /// On first access this casts the base class's Repository to the specific interface and
        /// caches it. If that repository does not implement the interface, the cast throws
        /// InvalidCastException.
        /// </summary>
        private IEmployeePaymentSummaryRepository EmployeePaymentSummaryRepository => _employeePaymentSummaryRepository ?? (_employeePaymentSummaryRepository = (IEmployeePaymentSummaryRepository)Repository);
            
        private IEmployeePayrollDetailsRepository _employeePayrollDetailsRepository;

        /// <summary>
        /// Resolved through the company file's repository factory, keyed by
        /// ISAPIEmployeePayrollDetails, and cached after the first call.
        /// </summary>
        private IEmployeePayrollDetailsRepository EmployeePayrollDetailsRepository => _employeePayrollDetailsRepository
        ?? (_employeePayrollDetailsRepository = (IEmployeePayrollDetailsRepository)CompanyFile.RepositoryFactory.GetRepository<ISAPIEmployeePayrollDetails>());

        private IPaymentSummarySessionRepository _paymentSummarySessionRepository;

        /// <summary>
        /// Resolved through the factory, keyed by ISAPIPaymentSummarySession, and cached like the
        /// other repositories.
        /// </summary>
        private IPaymentSummarySessionRepository PayrollSummarySessionRepository => _paymentSummarySessionRepository
        ?? (_paymentSummarySessionRepository = (IPaymentSummarySessionRepository)CompanyFile.RepositoryFactory.GetRepository<ISAPIPaymentSummarySession>());

        /// <summary>
        /// Services created here are bound to the same company file as this service.
        /// </summary>
        private T CreateService<T>()
        {
            return CompanyFile.Application.CreateService<T>(CompanyFile);
        }

        /// <summary>
        /// Creates one unsaved summary per id, each linked to the session; nothing is persisted
        /// here. Empty input gives an empty list, and a repeated id gives repeated summaries.
        /// </summary>
        private IEnumerable<IEmployeePaymentSummary> CreateEmployeePaymentSummaries(int paymentSummarySessionId, IEnumerable<int> employeePayrollDetailIds)
        {
            var employeePaymentSummaries = new List<IEmployeePaymentSummary>();
            
            foreach (var employeePayrollDetailId in employeePayrollDetailIds)
            {
               var employeePaymentSummary = EmployeePaymentSummaryRepository.GetNewItem();
               employeePaymentSummary.EmployeePayrollDetailsId = employeePayrollDetailId;
               employeePaymentSummary.PaymentSummarySessionId = paymentSummarySessionId;
               employeePaymentSummaries.Add(employeePaymentSummary);
            }

            return employeePaymentSummaries;
        }

        /// <summary>
        /// Standard-line rule: it sums the registers of the line's linked Wage categories and
        /// subtracts the registers of its linked non-wage categories. The result is rounded with
        /// FloorToZero, its sign is flipped for deduction-type field names, and a negative result
        /// becomes 0. Example: a "Total Tax Withheld" line linked only to a tax category holding
        /// 300 gives 0 − 300 = −300, which the flip turns into 300.
        /// </summary>
        private static decimal GenerateAmount(IEnumerable<IEmployeePayrollCategoryRegisters> listOfRegisters, ISAPIStandardPaymentSummaryField line, string paymentSummaryFieldName)
        {
            var registers = line.RelatedPayrollCategories.Sum(category => listOfRegisters.Where(e => e.PayrollCategoryId == category.PayrollCategoryId && e.PayrollCategoryType == PayrollCategoryType.Wage).SelectMany(pc => pc.Registers).Sum(r => r.Value.Value));
            var payrollCategories = line.RelatedPayrollCategories.Sum(category => listOfRegisters.Where(e => e.PayrollCategoryId == category.PayrollCategoryId && e.PayrollCategoryType != PayrollCategoryType.Wage).SelectMany(pc => pc.Registers).Sum(r => r.Value.Value));

            var amount = RoundingUtility.FloorToZero(registers - payrollCategories);
            amount = FlipNegatedPaymentCategoryAmounts(amount, paymentSummaryFieldName);

            return amount < 0 ? 0 : amount;
        }

        /// <summary>
        /// A name matches when the field name contains it (case-sensitive IndexOf). Each matching
        /// name negates the amount once. A name containing two of the entries is therefore negated
        /// twice and keeps its sign.
        /// </summary>
        internal static decimal FlipNegatedPaymentCategoryAmounts(decimal amount, string paymentSummaryFieldName)
        {
            var negatedPayrollCategoryNames = new[]
            {
                "Total Tax Withheld", "Deduction", "ETP - Tax Withheld", "Giving"
            };
            
            amount = negatedPayrollCategoryNames
                    .Where(negatedPayrollCategoryName => paymentSummaryFieldName.IndexOf(negatedPayrollCategoryName) >= 0)
                    .Aggregate(amount, (current, negatedPayrollCategoryName) => -current);
            return amount;
        }

        /// <summary>
        /// Superannuation-line rule: it sums the registers of every linked category whatever its
        /// type, with no sign flip. The total is rounded with FloorToZero and a negative result
        /// becomes 0.
        /// </summary>
        private static decimal GenerateAmount(IEnumerable<IEmployeePayrollCategoryRegisters> listOfRegisters, ISAPISuperannuationPaymentSummaryField line)
        {
            var generatedAmount = RoundingUtility.FloorToZero(line.RelatedPayrollCategories.Sum(category => listOfRegisters.Where(e => e.PayrollCategoryId == category.PayrollCategoryId).SelectMany(pc => pc.Registers).Sum(r => r.Value.Value)));
            return generatedAmount < 0 ? 0 : generatedAmount;
        }

        /// <summary>
        /// Fringe benefit and exempt fringe benefit lines always get a generated amount of 0.
        /// </summary>
        private static decimal GenerateAmount()
        {
            return 0;
        }

        public IEtpDetails GetNewEtpInformation()
        {
            return EmployeePaymentSummaryRepository.GetNewEtpInformation();
        }

        /// <summary>
        /// Walks the template lines in Id order next to the employee lines in field-id order.
        /// Wherever the employee line at the same position is missing or has a different field id,
        /// it inserts a blank line of the matching type, which shifts the later lines down.
        /// Example: template 1,2,3 and details 1,3 give an insert at index 1, so the result is
        /// 1,2,3. Details 1,4 give 1,2,3,4, which fails the check below.
        /// </summary>
        public void AddDefaultLinesToEmployeePaymentSummary(IEmployeePaymentSummary employeePaymentSummary, IElectronicReportingSpecificationDataTemplate template)
        {
            var templateLines = template.Lines.OrderBy(l => l.Id).ToList();
            var detailsLines = employeePaymentSummary.Lines.OrderBy(l => l.ReportablePaymentSummaryFieldId).ToList();

            for (var index = 0; index < templateLines.Count; index++)
            {
                var templateLine = templateLines[index];
                var detailsLine = detailsLines.ElementAtOrDefault(index);
                if (detailsLine == null || detailsLine.ReportablePaymentSummaryFieldId != templateLine.Id)
                {
                    detailsLine = CreateEmployeeLineFromTemplate(templateLine);
                    detailsLine.ReportablePaymentSummaryFieldId = templateLine.Id;
                    detailsLines.Insert(index, detailsLine);
                }
            }

            // Employee lines whose field ids are not in the template survive the merge, so the
            // sequences differ and this throws. Because the merge works on a local list, the
            // summary's Lines are left untouched when this throws.
            if (!detailsLines.Select(a => a.ReportablePaymentSummaryFieldId).SequenceEqual(templateLines.Select(a => a.Id))) throw new HuxleyApplicationException("Invalid merge from a template");

            // Replaces the contents of the summary's own collection only after the merge has been
            // checked.
            employeePaymentSummary.Lines.Clear();
            employeePaymentSummary.Lines.AddRange(detailsLines);
        }

        /// <summary>
        /// The first matching interface decides the line type. A template line implementing several
        /// of these interfaces gets the class of the earliest check, and an unrecognised type
        /// throws.
        /// </summary>
        private static IReportableEmployeePaymentSummaryField CreateEmployeeLineFromTemplate(IReportablePaymentSummaryField templateLine)
        {
            if (templateLine is ISAPINameablePaymentSummaryField)
                return new NameableEmployeePaymentSummaryField();
            if (templateLine is ISAPIStandardPaymentSummaryField)
                return new StandardEmployeePaymentSummaryField();
            if (templateLine is ISAPISuperannuationPaymentSummaryField)
                return new SuperannuationEmployeePaymentSummaryField();
            if (templateLine is ISAPIFringeBenefitPaymentSummaryField)
                return new FringeBenefitEmployeePaymentSummaryField();
            if (templateLine is ISAPIExemptFringeBenefitPaymentSummaryField)
                return new ExemptFringeBenefitEmployeePaymentSummaryField();

            throw new HuxleyApplicationException("Invalid line type");
        }

        /// <summary>
        /// Every failure, including the three not-found cases, is logged and turned into a null
        /// return, so a caller cannot tell which lookup failed.
        /// </summary>
        public IEmployeePaymentSummaryAdditionalInfo GetEmployeePaymentSummaryAdditionalInfo(Guid employeePayrollDetailsUId)
        {
            try
            {
                using (IUnitOfWork ds = CompanyFile.GetNewUnitOfWork(true))
                {
                    var employee = EmployeePayrollDetailsRepository.FetchRecordGivenUid(ds, employeePayrollDetailsUId);
                    if (employee == null)
                        throw new HuxleyDataNotFoundException(string.Format("No employee payroll record found for UID {0}.", employeePayrollDetailsUId));

                    // Always uses the latest session, not one chosen by the caller.
                    var paymentSummarySession = PayrollSummarySessionRepository.GetLatestPaymentSummarySession(ds);
                    if (paymentSummarySession == null)
                        throw new HuxleyDataNotFoundException(string.Format("No payment summary session exists for UID {0}.", employeePayrollDetailsUId));

                    var employeePaymentSummaries = EmployeePaymentSummaryRepository.GetEmployeePaymentSummaries(ds, paymentSummarySession.Id, employee.Id);
                    if (employeePaymentSummaries == null || employeePaymentSummaries.IsEmpty())
                        throw new HuxleyDataNotFoundException(string.Format("No employment payment summary exists for UID {0}.", employeePayrollDetailsUId));

                    // If the employee has several summaries in the session, only the first one
                    // returned by the repository is used.
                    var employeePaymentSummary = employeePaymentSummaries.FirstOrDefault();

                    // The employee is reported as terminated whenever ETP information is attached
                    // to the summary.
                    return new EmployeePaymentSummaryAdditionalInfo
                    {
                        EmployeePaymentSummaryGuid = employeePaymentSummary.UID,
                        IsOriginal = employeePaymentSummary.IsOriginalSubmission,
                        IsTerminated = employeePaymentSummary.EtpInformation != null,
                        PayrollYear = paymentSummarySession.PayrollYear
                    };
                }
            }
            catch (Exception e)
            {
                _logger.Error($"{e.Message} {e.StackTrace} {e.InnerException}");
                return null;
            }
        }

        /// <summary>
        /// The ids of employees that already have summaries are passed to the repository, which
        /// returns payroll detail ids that get fresh, unsaved summaries. Union removes duplicates
        /// by equality; the new objects are distinct instances, so they are all kept.
        /// </summary>
        public IEnumerable<IEmployeePaymentSummary> GetEmployeePaymentSummaries(int paymentSummarySessionId)
        {
            using (IUnitOfWork ds = CompanyFile.GetNewUnitOfWork(true))
            {
                var employeePaymentSummaries =
                    EmployeePaymentSummaryRepository.GetEmployeePaymentSummaries(ds, paymentSummarySessionId).ToListWithCheck();

                var employeeIds = employeePaymentSummaries.Select(a => a.EmployeePayrollDetailsId).ToArray();

                var employeePayrollDetailIds = EmployeePaymentSummaryRepository.GetEmployeePaymentSummariesForNewEmployee(ds, paymentSummarySessionId, employeeIds);
                var newEmployeePaymentSummaries = CreateEmployeePaymentSummaries(paymentSummarySessionId, employeePayrollDetailIds);

                return employeePaymentSummaries.Union(newEmployeePaymentSummaries).ToList();
            }
        }

        /// <summary>
        /// Loads the summary by id and recalculates it inside a summary data session. The result is
        /// returned and not saved here.
        /// </summary>
        public IEmployeePaymentSummary CalculateGeneratedAmounts(int paymentSummarySessionId, int employeePaymentSummaryId)
        {
            using (IUnitOfWork ds = CompanyFile.GetSummaryDataSession(true))
            {
                var employeePaymentSummary = GetItemById(ds, employeePaymentSummaryId);
                return CalculateGeneratedAmounts(ds, paymentSummarySessionId, employeePaymentSummary);
            }
        }
        /// <summary>
        /// If the template is null, the summary comes back unchanged. Otherwise the lines are
        /// aligned first, so the lookup below can find one line per template line.
        /// </summary>
        private IEmployeePaymentSummary CalculateGeneratedAmounts(IDataSession ds, int paymentSummarySessionId, IEmployeePaymentSummary employeePaymentSummary)
        {
            var paymentSummarySession = ((ISAPIPaymentSummarySessionService)CreateService<IPaymentSummarySessionService>()).GetItemById(ds, paymentSummarySessionId);
            var ers = CreateService<ISAPIElectronicReportingSpecificationService>().GetItemById(ds, paymentSummarySession.ElectronicReportingSpecificationId);
            var template = ((ISAPIElectronicReportingSpecificationDataTemplateService)CreateService<IElectronicReportingSpecificationDataTemplateService>()).GetItemById(ds, ers.ElectronicReportingSpecificationDataTemplateId);
            if (template != null)
            {
                AddDefaultLinesToEmployeePaymentSummary(employeePaymentSummary, template);
                var listOfRegisters = CreateService<ISAPIEmployeePayrollCategoryRegistersService>().GetRegistersByEmployeePayrollDetailsAndYear(ds, employeePaymentSummary.EmployeePayrollDetailsId, paymentSummarySession.PayrollYear).ToListWithCheck();

                foreach (var line in template.Lines)
                {
                    var templateLine = line;
                    // SingleOrDefault throws if two employee lines share a field id, and a missing
                    // line is reported by the next check.
                    var employeeLine = employeePaymentSummary.Lines.SingleOrDefault(l => l.ReportablePaymentSummaryFieldId == templateLine.Id);
                    if (employeeLine == null) throw new HuxleyApplicationException("Employee payment summary line not found for this ERS template line");

                    // The manual override is the difference between the stored amount and the old
                    // generated amount. Example: Amount 1200 and GeneratedAmount 1000 give an
                    // override of 200; a new generated amount of 1100 makes Amount 1300.
                    var overrideAmount = employeeLine.Amount - employeeLine.GeneratedAmount;


                    // Nameable lines are checked before standard ones and use the standard rule
                    // through the ISAPIStandardPaymentSummaryField cast, passing the template
                    // line's name so deduction-type names get their sign flipped.
                    if (line is ISAPINameablePaymentSummaryField)
                        employeeLine.GeneratedAmount = GenerateAmount(listOfRegisters, line as ISAPIStandardPaymentSummaryField, templateLine.Name);
                    else if (line is ISAPIStandardPaymentSummaryField)
                        employeeLine.GeneratedAmount = GenerateAmount(listOfRegisters, line as ISAPIStandardPaymentSummaryField, templateLine.Name);
                    else if (line is ISAPISuperannuationPaymentSummaryField)
                        employeeLine.GeneratedAmount = GenerateAmount(listOfRegisters, line as ISAPISuperannuationPaymentSummaryField);
                    else if (line is ISAPIFringeBenefitPaymentSummaryField || line is ISAPIExemptFringeBenefitPaymentSummaryField)
                        employeeLine.GeneratedAmount = GenerateAmount();
                    else
                        throw new HuxleyApplicationException("Invalid line type");

                    // Adds the preserved override back to the new generated amount and truncates
                    // the sum with RoundingUtility.Truncate.
                    employeeLine.Amount = RoundingUtility.Truncate(employeeLine.GeneratedAmount + overrideAmount);
                }
            }
            return employeePaymentSummary;
        }

        /// <summary>
        /// The whole calculation for the session is done by the repository inside a summary data
        /// session.
        /// </summary>
        public IEnumerable<IReportableEmployerPaymentSummary> CalculateReportableEmployerSuper(int paymentSummarySessionId)
        {
            using (IUnitOfWork ds = CompanyFile.GetSummaryDataSession(true))
                return EmployeePaymentSummaryRepository.CalculateReportableEmployerSuper(ds, paymentSummarySessionId);
        }
        
        /// <summary>
        /// Unlike the per-employee overload, this returns the repository's session-wide generated
        /// amounts as employer-level summaries and changes no employee lines.
        /// </summary>
        public IEnumerable<IReportableEmployerPaymentSummary> CalculateGeneratedAmounts(int paymentSummarySessionId)
        {
            using (IUnitOfWork ds = CompanyFile.GetSummaryDataSession(true))
                return EmployeePaymentSummaryRepository.CalculateGeneratedAmount(ds, paymentSummarySessionId);
        }

        /// <summary>
        /// Asks the repository whether session id has any employee payment summaries.
        /// </summary>
        public bool AreEmployeePaymentSummariesForSession(int id)
        {
            using (IUnitOfWork ds = CompanyFile.GetSummaryDataSession(true))
                return EmployeePaymentSummaryRepository.AreEmployeePaymentSummariesForSession(ds, id);
        }
    }
}
