using System;
using System.Linq;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.TimeBilling;
using VALNEVIK.Huxley.API.Services;
using VALNEVIK.Huxley.API.Services.TimeBilling;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Repositories;
using VALNEVIK.Huxley.DataAccessLayer.Data;
using VALNEVIK.Huxley.Services.API;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.API.TimeBilling;
using VALNEVIK.Huxley.Services.API.TimeBilling.Services;
using VALNEVIK.Huxley.Utilities.Context;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    /// <summary>
    /// Static rules for activities, using the same pattern: set args.Result.Code and return false
    /// on failure.
    /// </summary>
    public static class ActivityValidation
    {
        /// <summary>
        /// Fails validation if the activity number is not unique.
        /// </summary>
        /// <param name="entity">
        ///         Business object being validated.
        /// </param>
        /// <param name="args">
        ///     Context for the rule being validated.
        /// </param>
        /// <returns>
        ///     <see langword="true" />, if the rule is validated
        ///     successfully; otherwise, <see langword="false" />.
        /// </returns>
        public static bool ValidationActivityNumberExists(object entity, BusinessRuleArgs args)
        {
            var activity = entity as IActivity;

            if (activity != null)
            {
                var companyFile = args.CompanyFile as ISAPICompanyFile;
                var uow = args.DataSession as IUnitOfWork;
                var service = ((ISAPIActivityService)companyFile.Application.CreateService<IActivityService>(args.CompanyFile));
                // Looks up the activity that already uses this identifier. Finding the activity
                // itself, with the same Id, is not treated as a duplicate.
                IActivity findItem = service.GetActivityByIdentifier(uow, activity.Identifier);

                if (findItem != null && findItem.Id != activity.Id)
                {
                     args.Result.Code = ValidationCodes.ActivityNumberNotUnique;
                     return false;
                }
            }
               
            return true;
        }

        /// <summary>
        /// Fails validation if the tax code is not allowed.
        /// </summary>
        /// <param name="businessObject">
        ///         Business object being validated.
        /// </param>
        /// <param name="args">
        ///     Context for the rule being validated.
        /// </param>
        /// <returns>
        ///     <see langword="true" />, if the rule is validated
        ///     successfully; otherwise, <see langword="false" />.
        /// </returns>
        public static bool TaxCodeIdIsValidNoINPIMP(object businessObject, BusinessRuleArgs args)
        {
            var activity = (IActivity) businessObject;

            // Non-chargeable activities skip all sold tax code checks, so a missing code is fine
            // for them.
            if (activity != null && activity.Chargeable)
            {
                if (activity.SoldTaxCodeId.HasValue)
                {
                    ITaxCode sellTaxCode = args.Context.GetObjectById<ISAPITaxCodeService, ITaxCode>(args.DataSession, activity.SoldTaxCodeId.Value);

                    if (sellTaxCode != null)
                    {
                        switch (sellTaxCode.CodeType)
                        {
                            case TaxCodeType.TaxableWithINPIMP:
                            case TaxCodeType.NonTaxableWithINPIMP:
                                args.Result.Code = ValidationCodes.TaxCodeTypeIsWithINPIMP;
                                return false;
                            // A group code fails if any child is an INPIMP type. The first such
                            // child found stops the loop.
                            case TaxCodeType.Group:
                                foreach (Int32 childTaxCodeId in sellTaxCode.Children)
                                {
                                    ITaxCode childTaxCode = args.Context.GetObjectById<ISAPITaxCodeService, ITaxCode>(args.DataSession, childTaxCodeId);
                                    // The child lookup result is used without a null check, so
                                    // every child id must resolve to a tax code.
                                    if (childTaxCode.CodeType == TaxCodeType.TaxableWithINPIMP || childTaxCode.CodeType == TaxCodeType.NonTaxableWithINPIMP)
                                    {
                                        args.Result.Code = ValidationCodes.TaxCodeTypeIsWithINPIMP;
                                        return false;
                                    }
                                }
                                // Group codes with no INPIMP child, and every other code type,
                                // fall through and pass.
                                break;
                        }
                    }
                    else
                    {
                        args.Result.Code = ValidationCodes.SoldTaxCodeIdInvalid;
                        return false;
                    }
                }
                else
                {
                    // A chargeable activity must have a sold tax code. Having none gives the same
                    // code as an id that cannot be found.
                    args.Result.Code = ValidationCodes.SoldTaxCodeIdInvalid;
                    return false;
                }
            }
            
            return true;
        }

        /// <summary>
        /// Fails validation if the detailed Income Account type is not allowed.
        /// </summary>
        /// <param name="businessObject">
        ///         Business object being validated.
        /// </param>
        /// <param name="args">
        ///     Context for the rule being validated.
        /// </param>
        /// <returns>
        ///     <see langword="true" />, if the rule is validated
        ///     successfully; otherwise, <see langword="false" />.
        /// </returns>
        public static bool ActivityDetailIncomeAccountType(object businessObject, BusinessRuleArgs args)
        {
            var activity = (IActivity)businessObject;

            if (activity != null && activity.Chargeable)
            {
                if (activity.IncomeAccountId.HasValue && !activity.IncomeAccountId.IsNew())
                {
                    var account = args.Context.GetObjectById<ISAPIAccountService, IAccount>(args.DataSession, activity.IncomeAccountId.Value);
                    // A missing account is left to ActivityDetailIncomeAccountRequired, so only
                    // one error is raised.
                    if (account == null)
                    {
                        // incorrect account set before it will result on different error.
                        return true;
                    }

                    switch (account.AccountType)
                    {
                        // Only Income and OtherIncome accounts are accepted. Any other account
                        // type fails.
                        case AccountType.Income:
                        case AccountType.OtherIncome:
                            break;
                        default:
                            args.Result.Code = ValidationCodes.ActivityDetailIncomeAccountTypeIsNotAllowed;
                            return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Fails validation if the detailed Income Account is not set.
        /// </summary>
        /// <param name="businessObject">
        ///         Business object being validated.
        /// </param>
        /// <param name="args">
        ///     Context for the rule being validated.
        /// </param>
        /// <returns>
        ///     <see langword="true" />, if the rule is validated
        ///     successfully; otherwise, <see langword="false" />.
        /// </returns>
        public static bool ActivityDetailIncomeAccountRequired(object businessObject, BusinessRuleArgs args)
        {
            var activity = (IActivity)businessObject;

            if (activity != null && activity.Chargeable)
            {
                if (activity.IncomeAccountId.HasValue)
                {
                    IAccount account = args.Context.GetObjectById<ISAPIAccountService, IAccount>(args.DataSession, activity.IncomeAccountId.Value);
                    if (account == null)
                    {
                        args.Result.Code = ValidationCodes.ActivityDetailIncomeAccountIdRequired;
                        return false;
                    }
                    // Header accounts cannot take postings, so a chargeable activity must point at
                    // a detail account.
                    if (account.IsHeader)
                    {
                        args.Result.Code = ValidationCodes.AccountCannotBeAHeader;
                        return false;
                    }
                }
                else
                {
                    args.Result.Code = ValidationCodes.ActivityDetailIncomeAccountIdRequired;
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Fails validation if the Activity chargeable status could not be changed.
        /// </summary>
        /// <param name="businessObject">
        ///         Business object being validated.
        /// </param>
        /// <param name="args">
        ///     Context for the rule being validated.
        /// </param>
        /// <returns>
        ///     <see langword="true" />, if the rule is validated
        ///     successfully; otherwise, <see langword="false" />.
        /// </returns>
        public static bool ActivityDetailChargeableStatus(object businessObject, BusinessRuleArgs args)
        {
            var activity = (ISAPIActivity)businessObject;

            // Runs only on existing activities whose chargeable flag differs from the tracked
            // value. A new activity may be set either way.
            if (activity != null && !activity.IsNew && activity.TrackedIsChargeable.Value != activity.Chargeable)
            {

                var companyFile = args.CompanyFile as ISAPICompanyFile;
                var uow = args.DataSession as IUnitOfWork;

                // Any slip at all for the activity blocks the change, whichever way the flag is
                // going.
                if (((ISAPIActivitySlipService)companyFile.Application.CreateService<IActivitySlipService>(companyFile)).GetActivitySlipsByActivityId(uow, activity.Id).Cast<ISAPIActivitySlip>().ToList().Count > 0)
                {
                    args.Result.Code = ValidationCodes.ActivitySlipActivityHasActivitySlips;
                    return false;
                }

                var timeBillingTaskRepository =
                    (ITimeBillingTaskRegistersRepository) companyFile.RepositoryFactory.GetRepository<ISAPITimeBillingTaskRegisters>();

                var activityTransactionService = companyFile.Application.CreateService<IActivityTransactionService>(companyFile);

                // The transaction and task register checks apply only when going from chargeable
                // to non-chargeable.
                if (activity.TrackedIsChargeable.Value)
                {
                    if (activityTransactionService.IsActivityReferenced(activity.Id))
                    {
                        args.Result.Code = ValidationCodes.ActivityChargeableChangeButNotEmpty;
                        return false;
                    }

                    if (timeBillingTaskRepository.HasTimeBillingTaskRegisters(uow, activity.Id))
                    {
                        args.Result.Code = ValidationCodes.ActivityTimeBillingTaskChangeNotEmpty;
                        return false;
                    }
                    // This is checked after the non-zero register check. Registers that hold only
                    // zero values give their own, separate code.
                    if (timeBillingTaskRepository.HasTimeBillingTaskRegistersWithZero(uow, activity.Id))
                    {
                        args.Result.Code = ValidationCodes.ActivityTimeBillingTaskChangeNotEmptyWithZeroValues;
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Fails validation if the Activity hourly status could not be changed.
        /// </summary>
        /// <param name="businessObject">
        ///         Business object being validated.
        /// </param>
        /// <param name="args">
        ///     Context for the rule being validated.
        /// </param>
        /// <returns>
        ///     <see langword="true" />, if the rule is validated
        ///     successfully; otherwise, <see langword="false" />.
        /// </returns>
        public static bool ActivityDetailHourlyStatus(object businessObject, BusinessRuleArgs args)
        {
            var activity = (ISAPIActivity)businessObject;

            // TrackedIsHourly is cast to ActivityUnit before it is compared. Any change of unit
            // type on an existing activity is blocked while slips refer to it.
            if (activity != null && !activity.IsNew && (ActivityUnit) activity.TrackedIsHourly != activity.ActivityUnitType)
            {
                var companyFile = args.CompanyFile as ISAPICompanyFile;
                var uow = args.DataSession as IUnitOfWork;

                if (((ISAPIActivitySlipService)companyFile.Application.CreateService<IActivitySlipService>(companyFile)).GetActivitySlipsByActivityId(uow, activity.Id).Cast<ISAPIActivitySlip>().ToList().Count > 0)
                {
                    args.Result.Code = ValidationCodes.ActivityHourlyStatusCanNotBeChangedWhenSlips;
                    return false;
                }
            }
            return true;
        }
    }
}
