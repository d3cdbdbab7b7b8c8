/*
 * Creates, saves, validates and deletes entitlement payroll categories, and keeps employee payroll
 * detail lines in step with them. New items get a calculation basis that points at an hours group,
 * taken from payroll settings when no id is given. On update, the base save runs first, and then a
 * switch of basis into or out of UserDefined converts the employees' lines on the same unit of
 * work. Update validation reports that same switch when standard pay refers to the category.
 * Deletion first removes referencing accruals and reports warnings when pay events, pay history or
 * standard pay still refer to the category; each of these checks is answered by a sibling service
 * created from the company file on each call.
 */
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.Enums.Payroll;
using VALNEVIK.Huxley.API.ValidationCodes;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Services.EntityService;
using VALNEVIK.Huxley.ServiceModel;
using FWCore = VALNEVIK.Huxley.BusinessLayer.Framework.Core;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;
using VALNEVIK.Huxley.Services.API.PayrollAU.Services;
using VALNEVIK.Huxley.BusinessLayer.ValueObjects;
using VALNEVIK.Huxley.API.Services.PayrollAU;
using VALNEVIK.Huxley.BusinessLayer.Core;

namespace Huxley.Services.PayrollAU.EventManagement
{
    [FWCore.RegisterProfiledType(typeof(IEntitlementPayrollCategoryService))]
    [EndpointContract(typeof(IIntEntitlementPayrollCategoryService))]
    public partial class EntitlementPayrollCategoryService : PayrollCategoryService<IEntitlementPayrollCategory, ISAPIEntitlementPayrollCategory>, ISAPIEntitlementPayrollCategoryService
    {
        public EntitlementPayrollCategoryService(ICompanyFile cf)
            : base(cf)
        {
        }

        /// <summary>
        /// The calculation basis always starts as an HourlyGroup reference to the given gross-hourly
        /// category. Callers that pass an id choose which hours group the accruals are based on.
        /// </summary>
        public IEntitlementPayrollCategory GetNewItem(int grossHourlyPayrollCategoryId)
        {
            // Calls the base implementation directly, not the override below, because that
            // override calls back into this method and would otherwise recurse without end.
            IEntitlementPayrollCategory item = base.GetNewItem();
            IEntitlementCalculationBasisPayrollCategoryRef calcBasisPayrollCategory = GetNewCalculationBasisPayrollCategoryRef();

            calcBasisPayrollCategory.PayrollCategoryTypeEnum = EntitlementCalculationBasisPayrollCategoryType.HourlyGroup;
            calcBasisPayrollCategory.PayrollCategoryId = grossHourlyPayrollCategoryId;
            item.CalculationBasisPayrollCategory = calcBasisPayrollCategory;
            return item;
        }


        public override IEntitlementPayrollCategory GetNewItem()
        {
            var baseItem = base.GetNewItem();
            var plService = CompanyFile.Application.CreateService<IPayrollSettingsService>(CompanyFile);
            // Without an argument the hours group comes from the company's payroll settings, so a
            // new item's basis follows whichever default gross-hours category is configured at the
            // time it is created.
            return GetNewItem(plService.GetPayrollSettings().DefaultGrossHoursPayrollCategoryId);
        }

        /// <summary>
        /// Saves through the base first, then converts employee lines only when the basis crosses
        /// the UserDefined boundary. A change between two bases that are not UserDefined, or no
        /// change at all, leaves the lines alone. Both conversions are given the same unit of work
        /// as the save.
        /// </summary>
        protected override void UpdateItemToRepository(IUnitOfWork ds, ISAPIEntitlementPayrollCategory item)
        {
            base.UpdateItemToRepository(ds, item);

            ISAPIEmployeePayrollDetailsService epdService = CompanyFile.Application.CreateService<IEmployeePayrollDetailsService>(CompanyFile) as ISAPIEmployeePayrollDetailsService;

            // Example: an original basis other than UserDefined and a new basis of UserDefined
            // takes this branch.
            if ((item.OriginalCalculationBasis != EntitlementCalculationBasis.UserDefined && item.CalculationBasis == EntitlementCalculationBasis.UserDefined))
            {
                // Convert Entitlement line into User defined line
                epdService.ChangeEntitlementLineToUserDefineLine(ds, item.Id);
            }
            else if (item.OriginalCalculationBasis == EntitlementCalculationBasis.UserDefined
                     && item.CalculationBasis != EntitlementCalculationBasis.UserDefined)
            {
                // The reverse switch, from UserDefined to any other basis, turns the user-defined
                // lines back into entitlement lines.
                epdService.ChangeUserDefinedLineToEntitlementLine(ds, item.Id);
            }
        }

        /// <summary>
        /// Produces only Informational results, and the list stays empty unless standard pay refers
        /// to the category and the basis crosses UserDefined. The code depends on the new basis:
        /// moving to UserDefined gives the can-no-longer-reference message, and moving away from it
        /// gives the now-referenced message.
        /// </summary>
        protected override IEnumerable<IValidationResult> PerformUpdateValidation(IDataSession ds, IEntitlementPayrollCategory entity)
        {
            List<IValidationResult> results = new List<IValidationResult>();
            if (IsReferencedByStandardPay(ds, entity))
            {
                if (CalculateBasisChangeAffectStandardPay(entity))
                {
                    if (entity.CalculationBasis == EntitlementCalculationBasis.UserDefined)
                        results.Add(new ValidationResult { BusinessObject = entity, Code = PayrollESP.EntitlementPayCat_UpdateAmountCanNoLongerReferenceStdPay, Severity = Severity.Informational });
                    else
                        results.Add(new ValidationResult { BusinessObject = entity, Code = PayrollESP.EntitlementPayCat_UpdateAMountNowReferencedByStdPay, Severity = Severity.Informational });
                }
            }
            return results;
        }

        /// <summary>
        /// True only when the basis changed and one of the two values is UserDefined. For example,
        /// UserDefined to any other basis gives true, while a change between two other bases gives
        /// false. The entity must also implement the internal interface, since the as cast yields
        /// null otherwise and the property reads would throw.
        /// </summary>
        private bool CalculateBasisChangeAffectStandardPay(IEntitlementPayrollCategory entity)
        {
            bool affectStandardPay = false;
            // cast to internal interface to get access to the original calculation basis property
            var internalEntity = entity as ISAPIEntitlementPayrollCategory;
            if (internalEntity.CalculationBasis != internalEntity.OriginalCalculationBasis)
            {
                if (internalEntity.CalculationBasis == EntitlementCalculationBasis.UserDefined || internalEntity.OriginalCalculationBasis == EntitlementCalculationBasis.UserDefined)
                {
                    affectStandardPay = true;
                }
            }

            return affectStandardPay;
        }

        /// <summary>
        /// Accruals that point at the category are removed through the employee payroll details
        /// service, on the caller's session, before the category itself is deleted.
        /// </summary>
        protected override void OnBeforeItemDelete(IDataSession ds, IEntitlementPayrollCategory itemToDelete)
        {
            RemoveReferencedEntitlementAccruals(ds, itemToDelete);
        }

        private void RemoveReferencedEntitlementAccruals(IDataSession ds, IEntitlementPayrollCategory itemToDelete)
        {
            ISAPIEmployeePayrollDetailsService epdService = CompanyFile.Application.CreateService<IEmployeePayrollDetailsService>(CompanyFile) as ISAPIEmployeePayrollDetailsService;
            epdService.RemoveReferencedEntitlementAccruals(ds, itemToDelete.Id);
        }

        /// <summary>
        /// Returns at most one result, always a Warning. Payment events and pay history share one
        /// code, and the || skips the pay-history query once a payment event is found. Standard pay
        /// is queried only when neither of them refers to the item.
        /// </summary>
        protected override IEnumerable<IValidationResult> PerformDeleteValidation(IDataSession ds, IEntitlementPayrollCategory itemToDelete)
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

        /// <summary>
        /// Update validation also calls this, so despite the parameter name the item need not be
        /// one that is being deleted.
        /// </summary>
        bool IsReferencedByStandardPay(IDataSession ds, IEntitlementPayrollCategory itemToDelete)
        {
            var employeePayrollDetailsService = CompanyFile.Application.CreateService<IEmployeePayrollDetailsService>(CompanyFile) as ISAPIEmployeePayrollDetailsService;
            return employeePayrollDetailsService.HasReferenceToEntitlementPayrollCategory(ds, itemToDelete.Id);
        }

        private bool IsReferencedByPayHistory(IDataSession ds, IEntitlementPayrollCategory itemToDelete)
        {
            var employeePayrollCategoryRegistersService = CompanyFile.Application.CreateService<IEmployeePayrollCategoryRegistersService>(CompanyFile) as ISAPIEmployeePayrollCategoryRegistersService;
            return employeePayrollCategoryRegistersService.HasReferenceToPayrollCategory(ds, itemToDelete.Id);
        }

        private bool IsReferencedByEmployeePaymentEvent(IDataSession ds, IEntitlementPayrollCategory itemToDelete)
        {
            var employeePaymentEventService = CompanyFile.Application.CreateService<IEmployeePaymentEventService>(CompanyFile) as ISAPIEmployeePaymentEventService;
            return employeePaymentEventService.HasReferenceToEntitlementPayrollCategory(ds, itemToDelete.Id);
        }

        /// <summary>
        /// Asks the repository whether any entitlement category refers to the given hourly wages
        /// category id, within the caller's session.
        /// </summary>
        public bool HasReferenceToHourlyWagesPayrollCategory(IDataSession session, int hourlyWagesPayrollCategoryId)
        {
            return EntitlementPayrollCategoryRepository.HasReferenceToHourlyWagesPayrollCategory(session, hourlyWagesPayrollCategoryId);
        }

        /// <summary>
        /// Each call returns a fresh, unattached value object for the caller to fill in.
        /// </summary>
        public IEntitlementCalculationBasisPayrollCategoryRef GetNewCalculationBasisPayrollCategoryRef()
        {
            return new EntitlementCalculationBasisPayrollCategoryRefVO();
        }

        public IEntitlementExemptPayrollCategoryRef GetNewExemptionPayrollCategoryRef()
        {
            return new EntitlementExemptPayrollCategoryRefVO();
        }

        /// <summary>
        /// Builds one Wage-type reference for the given id and uses it twice: as the repository
        /// query key for entitlements that exempt it, and as the value removed from each one's
        /// exemption list. Remove matches by the list's equality test, so the new instance finds
        /// the stored entry only if references compare by type and id. Each changed item is then
        /// saved on the same session through UpdateItemWithNoValidation.
        /// </summary>
        public void RemoveEntitlementWagesExemption(IDataSession ds, int hourlyWagesPayrollCategoryId)
        {
            IEntitlementExemptPayrollCategoryRef exemptionPCRef = GetNewExemptionPayrollCategoryRef();
            exemptionPCRef.PayrollCategoryTypeEnum = EntitlementExemptPayrollCategoryType.Wage;
            exemptionPCRef.PayrollCategoryId = hourlyWagesPayrollCategoryId;

            IEnumerable<ISAPIEntitlementPayrollCategory> entitlements = ((IEntitlementPayrollCategoryRepository)Repository).GetEntitlementByExemptionHourly(ds, exemptionPCRef);
            foreach (var item in entitlements)
            {
                item.ExemptPayrollCategories.Remove(exemptionPCRef);
                UpdateItemWithNoValidation(ds, item);
            }
        }

        public bool IsAccountReferenced(IDataSession ds, int accountId)
        {
            return EntitlementPayrollCategoryRepository.IsAccountReferenced(ds, accountId);
        }

        public IEnumerable<IEntitlementExemptPayrollCategorySummary> GetAllAllowableExemptions()
        {
            // A unit of work is opened only for this read and is disposed as the method returns.
            using (IUnitOfWork uow = CompanyFile.GetNewUnitOfWork(true))
            {
                return EntitlementPayrollCategoryRepository.GetAllAllowableExemptions(uow);
            }
        }
    }
}
