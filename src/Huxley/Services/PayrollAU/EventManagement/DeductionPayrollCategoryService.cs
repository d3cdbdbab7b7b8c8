/*
 * Handles deduction pay categories. A new deduction points both its calculation basis and its
 * limit at one wages group, which by default is the gross wages category from payroll settings.
 * When a saved category's basis moves onto or off NoCalculation, employees' standard-pay lines are
 * converted in the same unit of work. Before a delete, references from wages exemptions and state
 * payroll tax are removed. Update and delete validation return warning or information results.
 * Each reference check builds a sibling service through CompanyFile.Application.CreateService and
 * passes it the caller's data session, so every check reads within the same session as the save or
 * delete.
 */
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.Enums.Payroll;
using VALNEVIK.Huxley.API.Resources;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.API.Services.PayrollAU;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;
using VALNEVIK.Huxley.Services.API.PayrollAU.Services;
using VALNEVIK.Huxley.Services.PayrollAU.EventManagement.Stp;
using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.Services.Core;
using System.Collections.Generic;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.ValueObjects;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using VALNEVIK.Huxley.BusinessLayer.Utilities;
using VALNEVIK.Huxley.ServiceModel;
using VALNEVIK.Huxley.API.Configuration;


namespace Huxley.Services.PayrollAU.EventManagement
{
    /// <summary>
    /// Service for deduction pay categories: sets up new deductions with default accounts and wage
    /// bases, switches standard pay lines when the calculation basis moves to or from NoCalculation, and
    /// blocks or warns on deletes and edits that affect pay history, standard pay or reporting
    /// categories.
    /// </summary>
    [RegisterProfiledType(typeof(IDeductionPayrollCategoryService), VALNEVIK.Huxley.API.Configuration.ProductCode.Undefined, VALNEVIK.Huxley.API.Configuration.ComplianceRegion.Undefined)]
    [EndpointContract(typeof(IIntDeductionPayrollCategoryService))]
    public class DeductionPayrollCategoryService : PayrollCategoryService<IDeductionPayrollCategory, ISAPIDeductionPayrollCategory>, ISAPIDeductionPayrollCategoryService, ISAPIPayrollCategoryService<IDeductionPayrollCategory>, ISAPIBusinessObjectService<IDeductionPayrollCategory>, IIntBusinessObjectService<IDeductionPayrollCategory>, IBusinessObjectService<IDeductionPayrollCategory>, IDeletingService, IBusinessObjectServiceBase, IService, IServiceBase, IValidator, IIntBusinessObjectServiceBase, ISAPIAggregateValidatingService, IAggregateValidator, IPayrollCategoryService<IDeductionPayrollCategory>, IIntDeductionPayrollCategoryService, IDeductionPayrollCategoryService
    {
        public DeductionPayrollCategoryService(ICompanyFile cf)
            : base(cf)
        {
        }

        /// <summary>
        /// Builds a new deduction whose calculation basis and limit both reference the given
        /// category as a WagesGroup. The account comes from the Deductions default account setting.
        /// For example, passing id 7 gives two separate refs, each typed WagesGroup with
        /// PayrollCategoryId 7.
        /// </summary>
        public IDeductionPayrollCategory GetNewItem(int grossWagesPayrollCategoryId)
        {
            // The base class's parameterless GetNewItem is called explicitly, so the override
            // below, which calls back into this overload, is not re-entered.
            IDeductionPayrollCategory newItem = base.GetNewItem();
            newItem.AccountId = base.CompanyFile.DefaultAccountSettingsService.GetDefaultAccount(DefaultAccountSettingType.Deductions).AccountId.Value;
            // The basis and limit refs are two separate instances, so later edits to one do not
            // change the other.
            IDeductionCalculationBasisPayrollCategoryRef newDeductionCalculationBasisPayrollCategoryRef = GetNewDeductionCalculationBasisPayrollCategoryRef();
            ((IPayrollCategoryRef<DeductionCalculationBasisPayrollCategoryType>)newDeductionCalculationBasisPayrollCategoryRef).PayrollCategoryTypeEnum = DeductionCalculationBasisPayrollCategoryType.WagesGroup;
            ((IPayrollCategoryRef)newDeductionCalculationBasisPayrollCategoryRef).PayrollCategoryId = grossWagesPayrollCategoryId;
            IDeductionLimitPayrollCategoryRef newDeductionLimitPayrollCategoryRef = GetNewDeductionLimitPayrollCategoryRef();
            ((IPayrollCategoryRef<DeductionLimitPayrollCategoryType>)newDeductionLimitPayrollCategoryRef).PayrollCategoryTypeEnum = DeductionLimitPayrollCategoryType.WagesGroup;
            ((IPayrollCategoryRef)newDeductionLimitPayrollCategoryRef).PayrollCategoryId = grossWagesPayrollCategoryId;
            newItem.CalculationBasisPayrollCategory = newDeductionCalculationBasisPayrollCategoryRef;
            newItem.LimitPayrollCategory = newDeductionLimitPayrollCategoryRef;
            return newItem;
        }

        /// <summary>
        /// Reads payroll settings through a newly created service on every call and passes the
        /// default gross wages id to the overload. Callers that want a different wages group call
        /// GetNewItem(int) directly.
        /// </summary>
        public override IDeductionPayrollCategory GetNewItem()
        {
            
            IPayrollSettingsService payrollSettingsService = base.CompanyFile.Application.CreateService<IPayrollSettingsService>(base.CompanyFile);
            return GetNewItem(payrollSettingsService.GetPayrollSettings().DefaultGrossWagesPayrollCategoryId);
        }

        /// <summary>
        /// Gives typed access to the base repository, for the queries that only the deduction
        /// repository exposes.
        /// </summary>
        private IDeductionPayrollCategoryRepository DeductionPayrollCategoryRepository
        {
            get
            {
                return (IDeductionPayrollCategoryRepository)(object)base.Repository;
            }
        }

        /// <summary>
        /// The base update runs first so the category itself is written, and then the standard-pay
        /// lines are converted in the same unit of work. The conversion therefore commits or rolls
        /// back together with the category.
        /// </summary>
        protected override void UpdateItemToRepository(IUnitOfWork ds, ISAPIDeductionPayrollCategory item)
        {
            base.UpdateItemToRepository(ds, item);
            // Obtained through an as-cast to the SAPI interface, because the conversion methods
            // are only on that interface.
            ISAPIEmployeePayrollDetailsService iSAPIEmployeePayrollDetailsService = base.CompanyFile.Application.CreateService<IEmployeePayrollDetailsService>(base.CompanyFile) as ISAPIEmployeePayrollDetailsService;
            // Conversion is needed only when the basis crosses NoCalculation in either direction; a
            // change between two other bases leaves the lines as they are.
            if (item.OriginalCalculationBasis != DeductionCalculationBasis.NoCalculation && ((IDeductionPayrollCategory)item).CalculationBasis == DeductionCalculationBasis.NoCalculation)
            {
                // The basis has moved to NoCalculation, so the deduction lines in employees'
                // standard pay for this category become user-defined lines.
                iSAPIEmployeePayrollDetailsService.ChangeDeductionLineToUserDefineLine((IDataSession)(object)ds, item.Id);
            }
            else if (item.OriginalCalculationBasis == DeductionCalculationBasis.NoCalculation && ((IDeductionPayrollCategory)item).CalculationBasis != DeductionCalculationBasis.NoCalculation)
            {
                // The basis has moved off NoCalculation, so user-defined lines for this category
                // are turned back into deduction lines.
                iSAPIEmployeePayrollDetailsService.ChangeUserDefinedLineToDeductionLine((IDataSession)(object)ds, item.Id);
            }
        }

        /// <summary>
        /// The base hook runs first. Then this category is removed from wages deduction exemptions
        /// and from the taxable deductions in state payroll tax. Both removals use the delete's
        /// session, so no references point at the deleted id once that session commits.
        /// </summary>
        protected override void OnBeforeItemDelete(IDataSession ds, IDeductionPayrollCategory itemToDelete)
        {
            base.OnBeforeItemDelete(ds, itemToDelete);
            ISAPIWagesPayrollCategoryService wagesPayrollCategoryService = base.CompanyFile.Application.CreateService<IWagesPayrollCategoryService>(base.CompanyFile) as ISAPIWagesPayrollCategoryService;
            wagesPayrollCategoryService.RemoveWagesDeductionExemption(ds, itemToDelete.Id);
            ISAPIStatePayrollTaxService statePayrollTaxService = base.CompanyFile.Application.CreateService<IStatePayrollTaxService>(base.CompanyFile) as ISAPIStatePayrollTaxService;
            statePayrollTaxService.RemoveTaxableDeductionPayrollCategory(ds, itemToDelete.Id);
        }

        /// <summary>
        /// Collects warning and information results only, never an error. When no condition
        /// applies, the returned list is empty.
        /// </summary>
        protected override IEnumerable<IValidationResult> PerformUpdateValidation(IDataSession ds, IDeductionPayrollCategory entity)
        {
            List<IValidationResult> validationResults = new List<IValidationResult>();
            // A warning is added only when the deduction is on someone's standard pay and the
            // basis crosses NoCalculation; the code differs by direction.
            if (IsReferencedByStandardPay(ds, entity) && CalculateBasisChangeAffectStandardPay(entity))
            {
                // When the basis is moving onto NoCalculation the code is 4698; when it is moving
                // away from NoCalculation the code is 4697.
                if (entity.CalculationBasis == DeductionCalculationBasis.NoCalculation)
                {
                    validationResults.Add((IValidationResult)new ValidationResult
                    {
                        BusinessObject = (object)entity,
                        Code = (ValidationCodes)4698,
                        Severity = Severity.Warning
                    });
                }
                else
                {
                    validationResults.Add((IValidationResult)new ValidationResult
                    {
                        BusinessObject = (object)entity,
                        Code = (ValidationCodes)4697,
                        Severity = Severity.Warning
                    });
                }
            }
            // The reporting category check runs only when the company file is in STP phase 2.
            if (StpPhaseHelper.IsStpPhase2(base.CompanyFile))
            {
                // The entity is looked up by id, so the category being edited can be compared with
                // the version already held. Stp2Category is compared between those two objects.
                IDeductionPayrollCategory itemById = this.GetItemById(entity.Id);
                // Changing the reporting category away from a stored category the helper counts as
                // an ETP category gives an Information result.
                if (itemById.Stp2Category != entity.Stp2Category && StpCategoryHelper.IsEtpCategory(itemById))
                {
                    validationResults.Add((IValidationResult)new ValidationResult
                    {
                        BusinessObject = (object)entity,
                        Code = (ValidationCodes)4708,
                        Severity = Severity.Information
                    });
                }
            }
            return validationResults;
        }

        /// <summary>
        /// True only when the basis changed and one side of the change is NoCalculation (0). Example: 0 to 1
        /// is true, 1 to 2 is false.
        /// </summary>
        private bool CalculateBasisChangeAffectStandardPay(IDeductionPayrollCategory entity)
        {
            bool flag = false;
            // The OriginalCalculationBasis value lives on the SAPI interface, so the entity passed
            // in is expected to implement it as well as IDeductionPayrollCategory.
            ISAPIDeductionPayrollCategory iSAPIDeductionPayrollCategory = entity as ISAPIDeductionPayrollCategory;
            
            if (((IDeductionPayrollCategory)iSAPIDeductionPayrollCategory).CalculationBasis != iSAPIDeductionPayrollCategory.OriginalCalculationBasis)
            {
                if (((IDeductionPayrollCategory)iSAPIDeductionPayrollCategory).CalculationBasis == DeductionCalculationBasis.NoCalculation || iSAPIDeductionPayrollCategory.OriginalCalculationBasis == DeductionCalculationBasis.NoCalculation)
                {
                    flag = true;
                }
            }
            return flag;
        }

        /// <summary>
        /// The else-if chain returns at most one result, all with Information severity. Pay history
        /// and payment events are checked first (4702), then standard pay (4701), then
        /// superannuation and employer expense (4721). For example, a deduction that is on standard
        /// pay and also appears in pay history yields only 4702. Later checks are skipped once an
        /// earlier one matches.
        /// </summary>
        protected override IEnumerable<IValidationResult> PerformDeleteValidation(IDataSession ds, IDeductionPayrollCategory itemToDelete)
        {
            List<IValidationResult> validationResults = new List<IValidationResult>();
            // The || short-circuits, so the payment event service is not created when pay history
            // already references the category.
            if (IsReferenceByPayHistory(ds, itemToDelete) || IsReferencedByEmployeePaymentEvent(ds, itemToDelete))
            {
                validationResults.Add((IValidationResult)new ValidationResult
                {
                    BusinessObject = (object)itemToDelete,
                    Code = (ValidationCodes)4702,
                    Severity = Severity.Information
                });
            }
            else if (IsReferencedByStandardPay(ds, itemToDelete))
            {
                validationResults.Add((IValidationResult)new ValidationResult
                {
                    BusinessObject = (object)itemToDelete,
                    Code = (ValidationCodes)4701,
                    Severity = Severity.Information
                });
            }
            else if (IsReferencedBySuperannuation(ds, itemToDelete) || IsReferencedByEmployerExpense(ds, itemToDelete))
            {
                validationResults.Add((IValidationResult)new ValidationResult
                {
                    BusinessObject = (object)itemToDelete,
                    Code = (ValidationCodes)4721,
                    Severity = Severity.Information
                });
            }
            return validationResults;
        }

        /// <summary>
        /// Asks the before-tax superannuation, after-tax superannuation and superannuation expense
        /// services in that order. It returns true at the first hit, so later services are only
        /// created when earlier ones find nothing.
        /// </summary>
        private bool IsReferencedBySuperannuation(IDataSession ds, IDeductionPayrollCategory itemToDelete)
        {
            ISAPISuperannuationDeductionBeforeTaxPayrollCategoryService superannuationDeductionBeforeTaxPayrollCategoryService = base.CompanyFile.Application.CreateService<ISuperannuationDeductionBeforeTaxPayrollCategoryService>(base.CompanyFile) as ISAPISuperannuationDeductionBeforeTaxPayrollCategoryService;
            if (superannuationDeductionBeforeTaxPayrollCategoryService.HasReferenceToDeductionPayrollCategory(ds, itemToDelete.Id))
            {
                return true;
            }
            ISAPISuperannuationDeductionAfterTaxPayrollCategoryService after = base.CompanyFile.Application.CreateService<ISuperannuationDeductionAfterTaxPayrollCategoryService>(base.CompanyFile) as ISAPISuperannuationDeductionAfterTaxPayrollCategoryService;
            if (after.HasReferenceToDeductionPayrollCategory(ds, itemToDelete.Id))
            {
                return true;
            }
            ISAPISuperannuationExpensePayrollCategoryService superannuationExpensePayrollCategoryService = base.CompanyFile.Application.CreateService<ISuperannuationExpensePayrollCategoryService>(base.CompanyFile) as ISAPISuperannuationExpensePayrollCategoryService;
            if (superannuationExpensePayrollCategoryService.HasReferenceToDeductionPayrollCategory(ds, itemToDelete.Id))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Asks the expense category service whether any expense category references this
        /// deduction.
        /// </summary>
        private bool IsReferencedByEmployerExpense(IDataSession ds, IDeductionPayrollCategory itemToDelete)
        {
            ISAPIExpensePayrollCategoryService expensePayrollCategoryService = base.CompanyFile.Application.CreateService<IExpensePayrollCategoryService>(base.CompanyFile) as ISAPIExpensePayrollCategoryService;
            return expensePayrollCategoryService.HasReferenceToDeductionPayrollCategory(ds, itemToDelete.Id);
        }

        /// <summary>
        /// Pay history is checked through the payroll category registers. Those registers are
        /// queried by category id with the general HasReferenceToPayrollCategory method rather than
        /// a deduction-specific one.
        /// </summary>
        private bool IsReferenceByPayHistory(IDataSession ds, IDeductionPayrollCategory itemToDelete)
        {
            ISAPIEmployeePayrollCategoryRegistersService employeePayrollCategoryRegistersService = base.CompanyFile.Application.CreateService<IEmployeePayrollCategoryRegistersService>(base.CompanyFile) as ISAPIEmployeePayrollCategoryRegistersService;
            return employeePayrollCategoryRegistersService.HasReferenceToPayrollCategory(ds, itemToDelete.Id);
        }

        /// <summary>
        /// Checks whether any employee payment event references this deduction id.
        /// </summary>
        private bool IsReferencedByEmployeePaymentEvent(IDataSession ds, IDeductionPayrollCategory itemToDelete)
        {
            ISAPIEmployeePaymentEventService employeePaymentEventService = base.CompanyFile.Application.CreateService<IEmployeePaymentEventService>(base.CompanyFile) as ISAPIEmployeePaymentEventService;
            return employeePaymentEventService.HasReferenceToDeductionPayrollCategory(ds, itemToDelete.Id);
        }

        /// <summary>
        /// Used by update validation as well as by delete validation, so the parameter can hold an
        /// entity being edited and not only one being deleted.
        /// </summary>
        private bool IsReferencedByStandardPay(IDataSession ds, IDeductionPayrollCategory itemToDelete)
        {
            ISAPIEmployeePayrollDetailsService employeePayrollDetailsService = base.CompanyFile.Application.CreateService<IEmployeePayrollDetailsService>(base.CompanyFile) as ISAPIEmployeePayrollDetailsService;
            return employeePayrollDetailsService.HasReferenceToDeductionPayrollCategory(ds, itemToDelete.Id);
        }

        /// <summary>
        /// Passes straight through to the repository in the caller's session.
        /// </summary>
        public bool HasReferenceToHourlyWagesPayrollCategory(IDataSession session, int hourlyWagesPayrollCategoryId)
        {
            return DeductionPayrollCategoryRepository.HasReferenceToHourlyWagesPayrollCategory(session, hourlyWagesPayrollCategoryId);
        }

        /// <summary>
        /// Passes straight through to the repository in the caller's session.
        /// </summary>
        public bool HasReferenceToSalaryWagesPayrollCategory(IDataSession session, int salaryWagesPayrollCategoryId)
        {
            return DeductionPayrollCategoryRepository.HasReferenceToSalaryWagesPayrollCategory(session, salaryWagesPayrollCategoryId);
        }

        /// <summary>
        /// Each call returns a fresh, empty value object, and the caller fills in the type and id.
        /// </summary>
        public IDeductionCalculationBasisPayrollCategoryRef GetNewDeductionCalculationBasisPayrollCategoryRef()
        {
            return new DeductionCalculationBasisPayrollCategoryRefVO();
        }

        /// <summary>
        /// Each call returns a fresh, empty value object, as GetNewItem uses for the limit.
        /// </summary>
        public IDeductionLimitPayrollCategoryRef GetNewDeductionLimitPayrollCategoryRef()
        {
            return new DeductionLimitPayrollCategoryRefVO();
        }

        /// <summary>
        /// Each call returns a fresh, empty value object, used for building exemption refs.
        /// </summary>
        public IDeductionExemptPayrollCategoryRef GetNewDeductionExemptPayrollCategoryRef()
        {
            return new  DeductionExemptPayrollCategoryRefVO();
        }

        /// <summary>
        /// Builds a Tax exempt ref for the tax category and strips that ref from each
        /// deduction's exempt list; Remove relies on the ref comparing equal to the stored one.
        /// </summary>
        public void RemoveDeductionTaxExemption(IDataSession ds, int taxPayrollCategoryId)
        {
            // The type and id are set before the query, because the repository matches deductions
            // on this ref.
            IDeductionExemptPayrollCategoryRef newDeductionExemptPayrollCategoryRef = GetNewDeductionExemptPayrollCategoryRef();
            ((IPayrollCategoryRef<DeductionExemptPayrollCategoryType>)newDeductionExemptPayrollCategoryRef).PayrollCategoryTypeEnum = DeductionExemptPayrollCategoryType.Tax;
            ((IPayrollCategoryRef)newDeductionExemptPayrollCategoryRef).PayrollCategoryId = taxPayrollCategoryId;
            // Only deductions whose exempt list holds a Tax ref with this id are returned.
            IEnumerable<ISAPIDeductionPayrollCategory> deductionByExemptionTax = ((IDeductionPayrollCategoryRepository)(object)base.Repository).GetDeductionByExemptionTax(ds, newDeductionExemptPayrollCategoryRef);
            foreach (ISAPIDeductionPayrollCategory item in deductionByExemptionTax)
            {
                ((IDeductionPayrollCategory)item).ExemptTaxpayrollCategories.Remove(newDeductionExemptPayrollCategoryRef);
                // Each changed deduction is saved without validation, in the same session as the
                // caller.
                UpdateItemWithNoValidation(ds, item);
            }
        }

        /// <summary>
        /// Passes straight through to the repository, so account-usage checks elsewhere can include
        /// deductions.
        /// </summary>
        public bool IsAccountReferenced(IDataSession session, int accountId)
        {
            return DeductionPayrollCategoryRepository.IsAccountReferenced(session, accountId);
        }

        /// <summary>
        /// Takes no session from the caller. It opens its own read-only unit of work for the query
        /// and disposes of it when the method returns.
        /// </summary>
        public IEnumerable<IDeductionExemptPayrollCategorySummary> GetAllAllowableExemptions()
        {
            using (IUnitOfWork ds = base.CompanyFile.GetNewUnitOfWork(isReadOnly: true))
            {
                return DeductionPayrollCategoryRepository.GetAllAllowableExemptions((IDataSession)ds);
            }
        }
    }
}
