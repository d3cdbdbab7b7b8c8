/*
 * Category and date rules for inventory based events. The three date rules skip historical sale
 * and purchase events, then compare the event's date with the lock date, the start of the
 * financial year or the conversion date. The comparisons use calendar dates only, so an equal date
 * passes. The lock-period rule also asks the journal transaction repository whether a saved event
 * has transactions dated before the lock date. GetLockPeriodDate returns null when lock periods
 * are off, which disables both lock checks.
 */
using System;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.BusinessLayer.API;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.Utilities.Context;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    using Entities = VALNEVIK.Huxley.API.Entities;

    public static class BaseInventoryBasedEventValidation
    {
        public static bool ValidateCategoryRequired(object businessObject, BusinessRuleArgs args)
        {
            var bibBusinessObject = (IBaseInventoryBasedEvent)businessObject;
            var preferences = args.Context.Preferences;
            if (preferences.TrackCategories && preferences.RequireCategory == PreferencesUseCategoryTrackingAction.Required)
            {
                // A missing category fails only while InventoryReversalBusinessEventId reports
                // IsNew, so an event that carries a saved reversal id is exempt.
                if (!bibBusinessObject.InventoryCategoryId.HasValue && bibBusinessObject.InventoryReversalBusinessEventId.IsNew())
                {
                    args.Result.Code = ValidationCodes.BaseInventoryTrackCategoryOnRequired;
                    return false;
                }
            }

            return true;
        }

        public static bool ValidateDateOccurredInLockPeriod(object businessObject, BusinessRuleArgs args)
        {
            // Historical sales and purchases skip the lock-period rule; the same pair of checks
            // opens the other two date rules.
            if (businessObject is Entities.ISaleEvent && ((Entities.ISaleEvent)businessObject).IsHistorical)
                return true;

            if (businessObject is Entities.IPurchaseEvent && ((Entities.IPurchaseEvent)businessObject).IsHistorical)
                return true;

            ICompanyFile companyFile = args.CompanyFile;
            // The data session is cast to IUnitOfWork for the repository query below.
            IUnitOfWork uow = (IUnitOfWork)args.DataSession;
            var entity = (IBaseInventoryBasedEvent)businessObject;
            DateTime? lockPeriodDate = GetLockPeriodDate(args.Context);

            if (lockPeriodDate != null)
            {
                // For example, with a lock date of 1 July an event dated 30 June fails and one
                // dated 1 July passes, whatever the time of day.
                if (entity.InventoryDateOccurred.Date.CompareTo(lockPeriodDate.Value.Date) < 0)
                {
                    args.Result.Code = ValidationCodes.DateInLockedPeriod;
                    return false;
                }

                var jourRepo = GetJournalTransactionRepository((ISAPICompanyFile)companyFile);
                // Even with an allowed date, a saved event that already has journal transactions
                // dated before the lock date fails. New events skip this query.
                if (!entity.Id.IsNew() && jourRepo.HasJournalTransactionsBeforeDate(uow, entity.Id, lockPeriodDate.Value))
                {
                    args.Result.Code = ValidationCodes.DateInLockedPeriod;
                    return false;
                }
            }

            return true;
        }

        public static bool ValidateDateOccurredBeforeFinancialYear(object businessObject, BusinessRuleArgs args)
        {
            if (businessObject is Entities.ISaleEvent && ((Entities.ISaleEvent)businessObject).IsHistorical)
                return true;

            if (businessObject is Entities.IPurchaseEvent && ((Entities.IPurchaseEvent)businessObject).IsHistorical)
                return true;

            var entity = (IBaseInventoryBasedEvent)businessObject;
            var startOfFinancialYear = args.Context.AccountingProperties.StartOfFinancialYear.Date;
            if (entity.InventoryDateOccurred.Date.CompareTo(startOfFinancialYear) < 0)
            {
                // The error code is chosen by PreviousFinancialYearValidation according to
                // entitlement, so this method sets no code itself.
                PreviousFinancialYearValidation.SetPreviousFinancialYearErrorCodeBaseOnEntitlement(args);
                return false;
            }

            return true;
        }

        public static bool ValidateDateOccurredBeforeConversionMonth(object businessObject, BusinessRuleArgs args)
        {
            if (businessObject is Entities.ISaleEvent && ((Entities.ISaleEvent)businessObject).IsHistorical)
                return true;

            if (businessObject is Entities.IPurchaseEvent && ((Entities.IPurchaseEvent)businessObject).IsHistorical)
                return true;

            var entity = (IBaseInventoryBasedEvent)businessObject;
            var convertDate = args.Context.AccountingProperties.ConvertDate.Date;
            // Dates before the conversion date fail with DateBeforeConversionMonth.
            if (entity.InventoryDateOccurred.Date.CompareTo(convertDate) < 0)
            {
                args.Result.Code = ValidationCodes.DateBeforeConversionMonth;
                return false;
            }

            return true;
        }

        private static IJournalTransactionRepository GetJournalTransactionRepository(ISAPICompanyFile companyFile)
        {
            // The as cast yields null if the repository returned is not an
            // IJournalTransactionRepository.
            return companyFile.RepositoryFactory.GetRepository<ISAPIJournalTransaction>() as IJournalTransactionRepository;
        }

        private static DateTime? GetLockPeriodDate(IValidationContext context)
        {
            IIntCompanyPreferences preferences = context.Preferences;
            // LockDate is returned only while LockPeriods is on.
            if (preferences.LockPeriods)
            {
                return preferences.LockDate;
            }
            return null;
        }
    }
}
