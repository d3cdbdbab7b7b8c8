/*
 * Decides whether a transaction dated before the start of the current financial year may be
 * changed, based on the current user's role entitlements. The public overloads take a date or a
 * business document and funnel into one private method, which returns null for dates in the
 * current year or later. Otherwise it builds throwaway BusinessRuleArgs and lets
 * SetPreviousFinancialYearErrorCodeBaseOnEntitlement fill in the code and severity. Those two
 * values are copied into a new ValidationResult. The setter is public so rule code can apply it to
 * its own args.
 */
using System;
using System.Linq;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    /// <summary>
    /// Validation for logic relating to validating transactions dated within the previous financial year.
    /// </summary>
    public static class PreviousFinancialYearValidation
    {
        /// <summary>
        /// Validates that a user has the appropriate entitlements to change the financial year
        /// </summary>
        public static IValidationResult ValidateUserCanChangePreviousFinancialYear(IIntCompanyFile companyFile, DateTime dateOccurred)
        {
            return ValidateUserCanChangePreviousFinancialYear(companyFile, dateOccurred, null);
        }

        /// <summary>
        /// Validates that a user has the appropriate entitlements to change the financial year
        /// </summary>
        public static IValidationResult ValidateUserCanChangePreviousFinancialYear(IIntCompanyFile companyFile, IBusinessDocument businessDocument)
        {
            return ValidateUserCanChangePreviousFinancialYear(companyFile, businessDocument.DateOccurred, businessDocument);
        }

        /// <summary>
        /// Validates that the code gets updated base on user's entitlement level.
        /// </summary>
        public static void SetPreviousFinancialYearErrorCodeBaseOnEntitlement(BusinessRuleArgs args)
        {
            // The cast requires the args' company file to be an IIntCompanyFile. A user holding
            // the entitlement gets a warning; a user without it gets an error.
            var hasEntitlement = IsUserHasEntitlementChangePreviousFinancialYear((IIntCompanyFile)args.CompanyFile);

            if (hasEntitlement)
            {
                args.Result.Code = ValidationCodes.RetainedEarningsNotAllowedToChangeError;
                args.Result.Severity = Severity.Warning;
            }
            else
            {
                args.Result.Code = ValidationCodes.RetainedEarningsNoChangeEntitlementError;
                args.Result.Severity = Severity.Error;
            }
        }

        private static IValidationResult ValidateUserCanChangePreviousFinancialYear(IIntCompanyFile companyFile, DateTime dateOccurred, IBusinessDocument businessDocument)
        {
            var isPreviousFinancialYear = IsPreviousFinancialYear(companyFile, dateOccurred);
            if (!isPreviousFinancialYear)
            {
                return null;
            }

            // Only the company file is supplied; these args exist just to carry Result back out of
            // the shared setter.
            var args = new BusinessRuleArgs(null, companyFile, null, null);

            SetPreviousFinancialYearErrorCodeBaseOnEntitlement(args);

            // The date-only overload passes a null document, so BusinessObject is null in that
            // case.
            return new ValidationResult(args.Result.Code, args.Result.Severity)
            {
                BusinessObject = businessDocument
            };
        }

        private static bool IsPreviousFinancialYear(IIntCompanyFile companyFile, DateTime dateOccurred)
        {
            var currentFinancialYearStart = companyFile.AccountingProperties.StartOfFinancialYear;
            // Compares date parts only, so time of day is ignored. Example: a date on the day
            // before the financial-year start, even late in the evening, counts as previous-year,
            // while midnight on the start day itself does not.
            return dateOccurred.Date.CompareTo(currentFinancialYearStart.Date) < 0;
        }

        private static bool IsUserHasEntitlementChangePreviousFinancialYear(IIntCompanyFile companyFile)
        {
            // Fetches entitlements for every role the current user holds and succeeds if any one
            // of them grants AllowChangePreviousFinancialYear, compared as an int.
            return companyFile.Application.CreateService<IRoleService>(companyFile)
                .GetEntitlementsForRoles(companyFile.CurrentUser.RoleIds)
                .Any(x => x.SystemEntitlement == (int) SystemEntitlements.AllowChangePreviousFinancialYear);
        }
    }
}
