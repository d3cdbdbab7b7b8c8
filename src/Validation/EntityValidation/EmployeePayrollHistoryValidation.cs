/*
 * Business-rule checks for an employee payroll history record. Each rule takes the record as an
 * untyped object plus BusinessRuleArgs and returns true when it passes. On failure it writes a
 * validation code into args.Result.Code and returns false. Employee and payroll-category
 * references are checked for existence through EntityValidation.EntityIdExists against the unit of
 * work taken from args.DataSession. The payroll year is compared with the current year read from
 * the payroll settings service, and the period is a plain range check. The rules share no state,
 * so they can run in any order, and each stops at its first failure.
 */
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Enums.Payroll;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.API.Services.PayrollAU;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.PayrollAU.Entities;
using VALNEVIK.Huxley.Services.API.PayrollAU.Services;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    public static class EmployeePayrollHistoryValidation
    {
        /// <summary>
        /// Maps the category type on an amount key to the matching category entity interface, then
        /// asks whether an entity with that id exists in the company file. A type with no case in
        /// the switch falls through and counts as invalid.
        /// </summary>
        private static bool IsPayrollRefValid(ICompanyFile companyFile, BusinessLayer.Core.IUnitOfWork uow, IEmployeePayrollHistoryIndex payrollCategoryRef)
        {
            switch (payrollCategoryRef.PayrollCategoryTypeEnum)
            {
                case PayrollCategoryType.Deduction:
                    return EntityValidation.EntityIdExists<ISAPIDeductionPayrollCategory>(companyFile, uow, payrollCategoryRef.PayrollCategoryId);
                case PayrollCategoryType.Entitlement:
                    return EntityValidation.EntityIdExists<ISAPIEntitlementPayrollCategory>(companyFile, uow, payrollCategoryRef.PayrollCategoryId);
                case PayrollCategoryType.Expense:
                    return EntityValidation.EntityIdExists<ISAPIExpensePayrollCategory>(companyFile, uow, payrollCategoryRef.PayrollCategoryId);
                case PayrollCategoryType.Wage:
                    return EntityValidation.EntityIdExists<ISAPIWagesPayrollCategory>(companyFile, uow, payrollCategoryRef.PayrollCategoryId);   
                case PayrollCategoryType.Tax:
                    return EntityValidation.EntityIdExists<ISAPITaxPayrollCategory>(companyFile, uow, payrollCategoryRef.PayrollCategoryId);
                case PayrollCategoryType.HourlyGroup:
                    return EntityValidation.EntityIdExists<ISAPIHourlyGroupPayrollCategory>(companyFile, uow, payrollCategoryRef.PayrollCategoryId);
                case PayrollCategoryType.WagesGroup:
                    return EntityValidation.EntityIdExists<ISAPIWagesGroupPayrollCategory>(companyFile, uow, payrollCategoryRef.PayrollCategoryId);
            }

            return false;
        }

        /// <summary>
        /// Validates that all payroll categories are valid for company file.
        /// </summary>
        /// <param name="businessObject"></param>
        /// <param name="args"></param>
        public static bool ValidPayrollIndexAmountList(object businessObject, BusinessRuleArgs args)
        {
            // The cast throws InvalidCastException if the rule is attached to an object that is
            // not an IEmployeePayrollHistory.
            var employeePayrollHistory = (IEmployeePayrollHistory)businessObject;

            // Only the keys of Amount are checked, not the amounts. The loop stops at the first
            // key whose category cannot be found, so one code is reported even when several keys
            // are bad, and an empty Amount passes.
            foreach (var payrollIndex in employeePayrollHistory.Amount.Keys)
            {
                if (!IsPayrollRefValid(args.CompanyFile, args.DataSession as BusinessLayer.Core.IUnitOfWork, payrollIndex))
                {
                    args.Result.Code = ValidationCodes.AmountListHasInvalidPayrollRef;
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Validates that the employee exists for Company File.
        /// </summary>
        /// <param name="businessObject"></param>
        /// <param name="args"></param>
        public static bool ValidEmployeeId(object businessObject, BusinessRuleArgs args)
        {
            var employeePayrollHistory = (IEmployeePayrollHistory)businessObject;

            // Existence is checked against the card entity type by id, using the same unit of work
            // as the other rules.
            if (!EntityValidation.EntityIdExists<ISAPICard>(args.CompanyFile, args.DataSession as BusinessLayer.Core.IUnitOfWork, employeePayrollHistory.EmployeeId))
            {
                args.Result.Code = ValidationCodes.EmployeeInvalidCardId;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Validates the payroll year to be either current payroll year the last payroll year (only).
        /// </summary>
        /// <param name="businessObject"></param>
        /// <param name="args"></param>
        public static bool ValidPayrollYear(object businessObject, BusinessRuleArgs args)
        {
            var employeePayrollHistory = (IEmployeePayrollHistory)businessObject;
            // Payroll settings are read on each call through a service created from the company
            // file's application. The cast to ISAPIPayrollSettingsService gives access to
            // GetPayrollSettings with the data session.
            var payrollSettingsService = args.CompanyFile.Application.CreateService<IPayrollSettingsService>(args.CompanyFile) as ISAPIPayrollSettingsService;
            var payrollSettings = payrollSettingsService.GetPayrollSettings(args.DataSession);

            // Exactly two years are accepted. With CurrentYear at 30, years 29 and 30 pass, while
            // 28 (below CurrentYear - 1) and 31 (above CurrentYear) fail with
            // EmployeeInvalidPayrollYear.
            if (employeePayrollHistory.PayrollYear < payrollSettings.CurrentYear - 1 ||
                employeePayrollHistory.PayrollYear > payrollSettings.CurrentYear)
            {
                args.Result.Code = ValidationCodes.EmployeeInvalidPayrollYear;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Validates the payroll period to be within 1 - 12.
        /// </summary>
        /// <param name="businessObject"></param>
        /// <param name="args"></param>
        public static bool ValidPayrollPeriod(object businessObject, BusinessRuleArgs args)
        {
            var employeePayrollHistory = (IEmployeePayrollHistory)businessObject;

            // Both bounds are inclusive, so 1 and 12 pass while 0 and 13 fail with
            // EmployeeInvalidPayrollPeriodFixed.
            if (employeePayrollHistory.PayrollPeriod < 1 || employeePayrollHistory.PayrollPeriod > 12)
            {
                args.Result.Code = ValidationCodes.EmployeeInvalidPayrollPeriodFixed;
                return false;
            }

            return true;
        }
    }
}
