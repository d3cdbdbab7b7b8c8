/*
 * Creates expense payroll categories with default accounts and wage-group references. It answers
 * whether expenses refer to other payroll categories or accounts, warns before a category that is
 * still in use is deleted, and strips a wages exemption from every expense that lists it. A new
 * item's calculation basis and limit both point at a gross-wages category, which comes from
 * payroll settings when none is given. Repository calls go through a property that looks the
 * repository up from the company file's factory on each access, while the in-use checks for
 * deletion are answered by employee services created per call.
 */
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.ValidationCodes;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.ValueObjects;
using VALNEVIK.Huxley.ServiceModel;
using VALNEVIK.Huxley.ValidationFramework;
using FWCore = VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using System.Collections.Generic;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;
using VALNEVIK.Huxley.BusinessLayer.Services.EntityService.EmployeePayCategoryRegisterService;
using VALNEVIK.Huxley.BusinessLayer.Services.EntityService.EmployeePayrollDetailService;
using VALNEVIK.Huxley.BusinessLayer.Services.EntityService.EmployeePaymentEventService;
using VALNEVIK.Huxley.API.Services.PayrollAU;
using VALNEVIK.Huxley.Services.API.PayrollAU.Services;

namespace Huxley.Services.PayrollAU.EventManagement
{
    [FWCore.RegisterProfiledType(typeof(IExpensePayrollCategoryService))]
    [EndpointContract(typeof(IIntExpensePayrollCategoryService))]
    public class ExpensePayrollCategoryService : PayrollCategoryService<IExpensePayrollCategory, ISAPIExpensePayrollCategory>, ISAPIExpensePayrollCategoryService
    {
        public ExpensePayrollCategoryService(ICompanyFile cf)
            : base(cf)
        {
        }

        public IExpensePayrollCategory GetNewItem(int grossWagesPayrollCategoryId)
        {
            // Goes to the base implementation rather than the override below, since that override
            // calls back into this method.
            IExpensePayrollCategory m = base.GetNewItem();
            // Both accounts come from the company's default account settings: AccountId from the
            // expense control default and ExpenseAccountId from the expense asset default. They
            // are read through .Value, so a default setting with no account makes creation throw
            // instead of leaving an id empty.
            m.AccountId = CompanyFile.DefaultAccountSettingsService.GetDefaultAccount(DefaultAccountSettingType.ExpenseAccountControl).AccountId.Value;
            m.ExpenseAccountId = CompanyFile.DefaultAccountSettingsService.GetDefaultAccount(DefaultAccountSettingType.ExpenseAsset).AccountId.Value;

            // The calculation basis and the limit both start as WagesGroup references to the same
            // gross-wages category.
            IExpenseCalculationBasisPayrollCategoryRef calcBasisPayrollCategory = GetNewExpenseCalculationBasisPayrollCategoryRef();
            calcBasisPayrollCategory.PayrollCategoryTypeEnum = ExpenseCalculationBasisPayrollCategoryType.WagesGroup;
            calcBasisPayrollCategory.PayrollCategoryId = grossWagesPayrollCategoryId;

            IExpenseLimitPayrollCategoryRef limitPayrollCategory = GetNewExpenseLimitPayrollCategoryRef();
            limitPayrollCategory.PayrollCategoryTypeEnum = ExpenseLimitPayrollCategoryType.WagesGroup;
            limitPayrollCategory.PayrollCategoryId = grossWagesPayrollCategoryId;

            // The basis and limit are separate objects, so changing one of them later does not
            // change the other.
            m.CalculationBasisPayrollCategory = calcBasisPayrollCategory;
            m.LimitPayrollCategory = limitPayrollCategory;
            return m;
        }

        public override IExpensePayrollCategory GetNewItem()
        {
            var plService = CompanyFile.Application.CreateService<IPayrollSettingsService>(CompanyFile);
            // Expenses default to the gross wages category, whereas entitlements use the gross
            // hours one.
            return GetNewItem(plService.GetPayrollSettings().DefaultGrossWagesPayrollCategoryId);
        }

        /// <summary>
        /// Resolves the repository from the factory and casts it on every access rather than
        /// keeping it. The cast expects the factory's repository for this entity to implement the
        /// expense-specific interface.
        /// </summary>
        private IExpensePayrollCategoryRepository ExpensePayrollCategoryRepository
        {
            get
            {
                return (IExpensePayrollCategoryRepository)CompanyFile.RepositoryFactory.GetRepository<ISAPIExpensePayrollCategory>();
            }
        }

        /// <summary>
        /// Each of these four checks asks the repository whether any expense category refers to the
        /// given category id of the named kind, within the caller's session.
        /// </summary>
        public bool HasReferenceToDeductionPayrollCategory(IDataSession session, int deductionPayrollCategoryId)
        {
            return ExpensePayrollCategoryRepository.HasReferenceToDeductionPayrollCategory(session, deductionPayrollCategoryId);
        }

        public bool HasReferenceToHourlyWagesPayrollCategory(IDataSession session, int hourlyWagesPayrollCategoryId)
        {
            return ExpensePayrollCategoryRepository.HasReferenceToHourlyWagesPayrollCategory(session, hourlyWagesPayrollCategoryId);
        }

        public bool HasReferenceToSalaryWagesPayrollCategory(IDataSession session, int salaryWagesPayrollCategoryId)
        {
            return ExpensePayrollCategoryRepository.HasReferenceToSalaryWagesPayrollCategory(session, salaryWagesPayrollCategoryId);
        }

        public bool HasReferenceToSuperannuationPayrollCategory(IDataSession session, int superannuationPayrollCategoryId)
        {
            return ExpensePayrollCategoryRepository.HasReferenceToSuperannuationPayrollCategory(session, superannuationPayrollCategoryId);
        }

        /// <summary>
        /// Follows the entitlement delete validation and uses the same codes. It gives at most one
        /// Warning: payment events and pay history are checked first, and standard pay is checked
        /// only when neither of them refers to the item.
        /// </summary>
        protected override IEnumerable<IValidationResult> PerformDeleteValidation(IDataSession ds, IExpensePayrollCategory itemToDelete)
        {
            List<IValidationResult> results = new List<IValidationResult>();

            if (IsReferencedByEmployeePaymentEvent(ds, itemToDelete) || IsReferencedByPayHistory(ds, itemToDelete))
            {
                results.Add(new ValidationResult { BusinessObject = itemToDelete, Code = PayrollESP.EntitlementPayCatDelete_OkWithReferencesToCalcBasis, Severity = Severity.Warning });
            }
            else if (IsReferencedByStandardPay(ds, itemToDelete))
            {
                results.Add(new ValidationResult { BusinessObject = itemToDelete, Code = PayrollESP.EntitlementPayCatDelete_OkWithReferencesToStdPay, Severity = Severity.Warning });
            }
            return results;
        }

        bool IsReferencedByPayHistory(IDataSession ds, IExpensePayrollCategory item)
        {
            var employeePayrollCategoryRegistersService = CompanyFile.Application.CreateService<IEmployeePayrollCategoryRegistersService>(CompanyFile) as ISAPIEmployeePayrollCategoryRegistersService;
            return employeePayrollCategoryRegistersService.HasReferenceToPayrollCategory(ds, item.Id);
        }

        /// <summary>
        /// Asks the employee payroll details service whether any employee's standard pay holds this
        /// expense category.
        /// </summary>
        bool IsReferencedByStandardPay(IDataSession ds, IExpensePayrollCategory item)
        {
            var employeePayrollDetailsService = CompanyFile.Application.CreateService<IEmployeePayrollDetailsService>(CompanyFile) as ISAPIEmployeePayrollDetailsService;
            return employeePayrollDetailsService.HasReferenceToExpensePayrollCategory(ds, item.Id);
        }

        private bool IsReferencedByEmployeePaymentEvent(IDataSession ds, IExpensePayrollCategory item)
        {
            var employeePaymentEventService = CompanyFile.Application.CreateService<IEmployeePaymentEventService>(CompanyFile) as ISAPIEmployeePaymentEventService;
            return employeePaymentEventService.HasReferenceToExpensePayrollCategory(ds, item.Id);
        }

        /// <summary>
        /// Each of these factory methods returns a new, unattached value object.
        /// </summary>
        public IExpenseCalculationBasisPayrollCategoryRef GetNewExpenseCalculationBasisPayrollCategoryRef()
        {
            return new ExpenseCalculationBasisPayrollCategoryRefVO();
        }

        public IExpenseLimitPayrollCategoryRef GetNewExpenseLimitPayrollCategoryRef()
        {
            return new ExpenseLimitPayrollCategoryRefVO();
        }

        public IExpenseExemptPayrollCategoryRef GetNewExpenseExemptPayrollCategoryRef()
        {
            return new ExpenseExemptPayrollCategoryRefVO();
        }

        /// <summary>
        /// Follows the same pattern as the entitlement version. One Wage-type reference serves as
        /// both the query key and the value removed from ExemptWagesPayrollCategories, which works
        /// only if references compare by type and id. Each changed expense is then saved on the
        /// caller's session through UpdateItemWithNoValidation.
        /// </summary>
        public void RemoveExpenseWagesExemption(IDataSession ds, int salaryWagesPayrollCategoryId)
        {
            IExpenseExemptPayrollCategoryRef exemptionPCRef = GetNewExpenseExemptPayrollCategoryRef();
            exemptionPCRef.PayrollCategoryTypeEnum = ExpenseExemptPayrollCategoryType.Wage;
            exemptionPCRef.PayrollCategoryId = salaryWagesPayrollCategoryId;

            IEnumerable<ISAPIExpensePayrollCategory> expenses = ((IExpensePayrollCategoryRepository)Repository).GetExpenseByExemptionWages(ds, exemptionPCRef);
            foreach (var item in expenses)
            {
                item.ExemptWagesPayrollCategories.Remove(exemptionPCRef);
                UpdateItemWithNoValidation(ds, item);
            }
        }

        /// <summary>
        /// Delegates to the repository using the caller's session; no session is opened here.
        /// </summary>
        public bool IsAccountReferenced(IDataSession session, int accountId)
        {
            return ExpensePayrollCategoryRepository.IsAccountReferenced(session, accountId);
        }

        public IEnumerable<IExpenseExemptPayrollCategorySummary> GetAllAllowableExemptions()
        {
            // Opens a unit of work just for this read, and it is disposed when the method returns.
            using (IUnitOfWork uow = CompanyFile.GetNewUnitOfWork(true))
            {
                return ExpensePayrollCategoryRepository.GetAllAllowableExemptions(uow);
            }
        }
    }
}
