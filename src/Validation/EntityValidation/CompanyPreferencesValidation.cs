/*
 * Business rules over company preference settings. Several rules compare a current setting with
 * the matching value in TrackCompanyPreferences.Value and act only when the two differ, so they
 * fire on a change rather than on every check. The four default tax code rules load the referenced
 * tax code, report ItemNotFound when it is missing, and pass it to ValidCustomerTaxCode or
 * ValidSupplierTaxCode, which classify it and, for group codes, its children through the tax code
 * service. Failing rules set the result code on the args and return false; the rules keep no state
 * of their own.
 */
using System.Linq;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.Services.API.Validation.Validators;
using VALNEVIK.Huxley.ValidationFramework;
using System.Text.RegularExpressions;
using VALNEVIK.Huxley.API.Services.Entities;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    public static class CompanyPreferencesValidation
    {
        /// <summary>
        /// Result of ValidCustomerTaxCode: Valid, or the kind of tax code that a customer default
        /// may not use.
        /// </summary>
        internal enum CustomerTaxValidation
        {
            Valid,
            InputTax,
            ImportDuty
        }

        /// <summary>
        /// Result of ValidSupplierTaxCode; LCT is the only kind a supplier default may not use.
        /// </summary>
        internal enum SupplierTaxValidation
        {
            Valid,
            LCT
        }

        /// <summary>
        /// Acts only when TrackCategories differs from its tracked value. Turning it off while the
        /// category service counts one or more categories fails with CategoryDisableWarning;
        /// turning it on, or off with no categories, passes.
        /// </summary>
        public static bool TestCategoryDisableWarning(object businessObject, BusinessRuleArgs e)
        {
            var businessEntity = (ISAPICompanyPreferences) businessObject;
            if (businessEntity.TrackCompanyPreferences.Value.TrackCategories != businessEntity.TrackCategories)
            {
                // The service is cast to ISAPICategoryService to reach GetCategoryCount on the
                // rule's data session; the count is only queried when tracking is being turned
                // off.
                if (businessEntity.TrackCategories == false && ((ISAPICategoryService)e.CompanyFile.Application.CreateService<ICategoryService>(e.CompanyFile)).GetCategoryCount(e.DataSession) > 0)
                {
                    e.Result.Code = ValidationCodes.CategoryDisableWarning;
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// The customer default tax code must load and classify as Valid: InputTax fails with
        /// CustomerCannotHaveInvalidTaxCode, ImportDuty with CustomerCannotHaveInvalidDuty, and an
        /// id that loads no tax code falls through to ItemNotFound.
        /// </summary>
        public static bool TestValidDefaultCustomerTaxCode(object businessObject, BusinessRuleArgs args)
        {
            var businessEntity = (ISAPICompanyPreferences)businessObject;
            var taxCode = args.Context.GetObjectById<ISAPITaxCodeService, ITaxCode>(args.DataSession,
                businessEntity.DefaultCustomerTaxStatusTaxCodeId);

            if (taxCode != null)
            {
                switch (ValidCustomerTaxCode(taxCode, args))
                {
                    case CustomerTaxValidation.InputTax:
                        args.Result.Code = ValidationCodes.CustomerCannotHaveInvalidTaxCode;
                        return false;
                    case CustomerTaxValidation.ImportDuty:
                        args.Result.Code = ValidationCodes.CustomerCannotHaveInvalidDuty;
                        return false;
                    default:
                        return true;
                }
            }

            args.Result.Code = ValidationCodes.ItemNotFound;
            return false;
        }
        /// <summary>
        /// Supplier default tax code: only an LCT classification is rejected, with
        /// SupplierCannotHaveInvalidTaxCode.
        /// </summary>
        public static bool TestValidDefaultSupplierTaxCode(object businessObject, BusinessRuleArgs args)
        {
            var businessEntity = (ISAPICompanyPreferences)businessObject;
            var taxCode = args.Context.GetObjectById<ISAPITaxCodeService, ITaxCode>(args.DataSession, businessEntity.DefaultSupplierTaxStatusTaxCodeId);

            if (taxCode != null)
            {
                if (ValidSupplierTaxCode(taxCode, args) == SupplierTaxValidation.LCT)
                {
                    args.Result.Code = ValidationCodes.SupplierCannotHaveInvalidTaxCode;
                    return false;
                }
                return true;
            }

            // invalid tax code id
            args.Result.Code = ValidationCodes.ItemNotFound;
            return false;
        }       
        /// <summary>
        /// Only checked when LockPeriods is on: locking is refused with
        /// CannotLockPeriodWithNegativeInvOrOpenInvPool if the inventory pool repository reports
        /// negative inventory or an open period-type inventory pool for the data session.
        /// </summary>
        public static bool ValidateIfAllowTurnOnLockPeriodPreference(object businessObject, BusinessRuleArgs e)
        {
            var aEntity = (ISAPICompanyPreferences)businessObject;

            if (aEntity.LockPeriods)
            {
                var unitOfWork = e.DataSession as IUnitOfWork;
                var inventoryPoolRepository = (IInventoryPoolRepository)(e.CompanyFile as ISAPICompanyFile).RepositoryFactory.GetRepository<ISAPIInventoryPool>();
                bool hasNegativeInventory = inventoryPoolRepository.HasNegativeInventory(unitOfWork);
                // The || short-circuits, so the open-pool query runs only when no negative
                // inventory was found; either result alone is enough to fail.
                bool hasOpenInventoryPool = hasNegativeInventory || inventoryPoolRepository.HasOpenInventoryPool(unitOfWork, InventoryPoolType.Period);

                if (hasNegativeInventory || hasOpenInventoryPool)
                {
                    e.Result.Code = ValidationCodes.CannotLockPeriodWithNegativeInvOrOpenInvPool;
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Freight version of the customer default rule, using the freight-specific failure codes
        /// for input tax and import duty.
        /// </summary>
        public static bool TestValidDefaultCustomerFreightTaxCode(object businessObject, BusinessRuleArgs args)
        {
            var businessEntity = (ISAPICompanyPreferences)businessObject;
            var taxCode = args.Context.GetObjectById<ISAPITaxCodeService, ITaxCode>(args.DataSession,
                businessEntity.DefaultCustomerFreightTaxCodeId);

            if (taxCode != null)
            {
                switch (ValidCustomerTaxCode(taxCode, args))
                {
                    case CustomerTaxValidation.InputTax:
                        args.Result.Code = ValidationCodes.CustomerFreightCannotHaveInvalidTaxCode;
                        return false;
                    case CustomerTaxValidation.ImportDuty:
                        args.Result.Code = ValidationCodes.CustomerFreightCannotHaveInvalidDuty;
                        return false;
                    default:
                        return true;
                }


            }
            args.Result.Code = ValidationCodes.ItemNotFound;
            return false;
        }
        
        /// <summary>
        /// Freight version of the supplier default rule, failing with
        /// SupplierFreightCannotHaveInvalidTaxCode for LCT.
        /// </summary>
        public static bool TestValidDefaultSupplierFreightTaxCode(object businessObject, BusinessRuleArgs args)
        {
            var businessEntity = (ISAPICompanyPreferences)businessObject;
            var taxCode = args.Context.GetObjectById<ISAPITaxCodeService, ITaxCode>(args.DataSession,
                businessEntity.DefaultSupplierFreightTaxCodeId);

            if (taxCode != null)
            {
                if (ValidSupplierTaxCode(taxCode, args) == SupplierTaxValidation.LCT)
                {
                    args.Result.Code = ValidationCodes.SupplierFreightCannotHaveInvalidTaxCode;
                    return false;
                }
                return true;
            }

            // invalid tax code id
            args.Result.Code = ValidationCodes.ItemNotFound;
            return false;
        }

        /// <summary>
        /// A code's own type decides first; for a Group, each child id is loaded in turn and the
        /// first child that is ImportDuty or InputTax decides, so a group whose second child is
        /// input tax yields InputTax. Other types, groups with no such child and a null code are
        /// Valid.
        /// </summary>
        static CustomerTaxValidation ValidCustomerTaxCode(ITaxCode taxCode, BusinessRuleArgs args)
        {

            if (taxCode != null)
            {
                switch (taxCode.CodeType)
                {
                    case TaxCodeType.ImportDuty:
                        return CustomerTaxValidation.ImportDuty; ;
                    case TaxCodeType.InputTax:
                        return  CustomerTaxValidation.InputTax;
                    case TaxCodeType.Group:
                        foreach (var c in taxCode.Children)
                        {
                            var t = args.Context.GetObjectById<ISAPITaxCodeService, ITaxCode>(
                                args.DataSession, c);
                            switch (t.CodeType)
                            {
                                case TaxCodeType.ImportDuty:
                                    return CustomerTaxValidation.ImportDuty; 
                                case TaxCodeType.InputTax:
                                    return  CustomerTaxValidation.InputTax;
                            }
                        }
                        break;
                }
            }
            return CustomerTaxValidation.Valid;
        }
        /// <summary>
        /// Returns LCT when the code itself, or for a Group any of its child codes, is LCT;
        /// otherwise Valid.
        /// </summary>
        static SupplierTaxValidation ValidSupplierTaxCode(ITaxCode taxCode, BusinessRuleArgs args)
        {
            if (taxCode != null)
            {
                switch (taxCode.CodeType)
                {
                    case TaxCodeType.LCT:
                        return SupplierTaxValidation.LCT;
                    case TaxCodeType.Group:
                        foreach (var c in taxCode.Children)
                        {
                            var t = args.Context.GetObjectById<ISAPITaxCodeService, ITaxCode>(
                                args.DataSession, c);
                            if (t.CodeType == TaxCodeType.LCT)
                                return SupplierTaxValidation.LCT;
                        }
                        break;
                }
            }
          
            return SupplierTaxValidation.Valid;
        }
        /// <summary>
        /// Fires only when UseTimesheets changed from its tracked value to false, and then always
        /// fails: UseTimesheetsWarning if the tracked action is NotSet,
        /// UseTimesheetsAndActionWarning otherwise. Turning timesheets on passes.
        /// </summary>
        public static bool TestUseTimesheetsWarning(object businessObject, BusinessRuleArgs e)
        {
            var companyPreference = (ISAPICompanyPreferences)businessObject;

            if (companyPreference.TrackCompanyPreferences.Value.UseTimesheets != companyPreference.UseTimesheets)
            {
                if (companyPreference.UseTimesheets == false)
                {
                    if (companyPreference.TrackCompanyPreferences.Value.UseTimesheetsAction == PreferencesUseTimesheetsAction.NotSet)
                    {
                        e.Result.Code = ValidationCodes.UseTimesheetsWarning;
                    }
                    else
                    {
                        e.Result.Code = ValidationCodes.UseTimesheetsAndActionWarning;
                    }
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Fires only when timesheets were already on in the tracked values and the action changed;
        /// switching it to Copy fails with UseTimesheetActionWarning, any other new action passes.
        /// </summary>
        public static bool TestUseTimesheetsActionWarning(object businessObject, BusinessRuleArgs e)
        {
            var companyPreference = (ISAPICompanyPreferences)businessObject;

            if (companyPreference.TrackCompanyPreferences.Value.UseTimesheets && companyPreference.TrackCompanyPreferences.Value.UseTimesheetsAction != companyPreference.UseTimesheetsAction)
            {
                if (companyPreference.UseTimesheetsAction == PreferencesUseTimesheetsAction.Copy)
                {
                    e.Result.Code = ValidationCodes.UseTimesheetActionWarning;
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// With daily ageing on, the three period day counts must strictly increase: 30, 60, 90
        /// passes, while 30, 30, 90 or 30, 90, 60 fails with InvalidDailyAgeRange.
        /// </summary>
        public static bool ValidateDailyAgeingPeriod(object businessObject, BusinessRuleArgs e)
        {
            var companyPreference = (ISAPICompanyPreferences)businessObject;

            if (companyPreference.UseDailyAging)
            {
                if (companyPreference.DaysInFirstAgePeriod >= companyPreference.DaysInSecondAgePeriod ||
                    companyPreference.DaysInSecondAgePeriod >= companyPreference.DaysInThirdAgePeriod)
                {
                    e.Result.Code = ValidationCodes.InvalidDailyAgeRange;
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Reads the string property named by the rule; null, empty or whitespace text passes.
        /// </summary>
        public static bool ValidateEmailVariables(object businessObject, BusinessRuleArgs e)
        {
            var account = (string)(ValidationFramework.Utilities.GetPropertyValue(businessObject, e.Rule.PropertyName)); ;

            if (string.IsNullOrWhiteSpace(account))
            {
                return true;
            }

            // Each match is '{{' plus the run of characters up to the next brace, line break,
            // parenthesis or pipe, plus up to two more characters: for 'Dear {{Name}}' the match
            // is '{{Name}}', and for '{{First Name}}' it is the whole '{{First Name}}'.
            var matches = Regex.Matches(account.ToString(), @"({{[^(}|{|\n|\r)]*).{0,2}").OfType<Match>();

            // Every match must contain '{{', then letters, digits or underscores, then '}}', so
            // '{{First Name}}' fails on its space with InvalidEmailVariables; text with no '{{'
            // gives no matches and passes.
            if (matches.All(match => Regex.IsMatch(match.Value, @"({{([a-z]|[A-Z]|[0-9]|_)+}})")))
            {
                return true;
            }

            e.Result.Code = ValidationCodes.InvalidEmailVariables;
            return false;
        }
    }
}
