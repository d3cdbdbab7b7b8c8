/*
 * Date rules for occurred events that compare the date part of DateOccurred with company dates:
 * the lock date from preferences, and the start of the financial year and conversion date from
 * accounting properties. Historical sale and purchase events skip the lock, financial-year and
 * before-conversion checks, and must instead fall before the conversion date. Orders and quotes
 * also skip the lock check. Each rule returns false on failure, with the error code set directly
 * or, for the financial year, by a helper.
 */
using System;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.Utilities.Context;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
	public static class OccurredEventValidation
	{

		/// <summary>
		/// Determines whether the date occured is within locked periods.
		/// </summary>
		/// <param name="businessObject">The business object.</param>
		/// <param name="args">The business rule arguments.</param>
		public static bool ValidateDateOccurredInLockPeriod(object businessObject, BusinessRuleArgs args)
		{
			if (businessObject is ISaleEvent && ((ISaleEvent)businessObject).IsHistorical)
				return true;

			if (businessObject is IPurchaseEvent && ((IPurchaseEvent)businessObject).IsHistorical)
				return true;

			// Sale and purchase orders and quotes are never checked against the lock date.
			if (businessObject is ISaleOrder || businessObject is ISaleQuote || businessObject is IPurchaseOrder || businessObject is IPurchaseQuote)
				return true;

			ICompanyFile cf = args.CompanyFile;
			// The data session is cast to a unit of work because the journal transaction
			// repository query below takes one.
			var ds = (IUnitOfWork)args.DataSession;
			var businessEvent = ((IOccurredEvent)businessObject);
			// The result is null when lock periods are turned off, and then both lock checks are
			// skipped.
			var lockDate = GetLockPeriodDate(args);
			if (lockDate != null)
			{
				// Only dates strictly before the lock date fail, so an event dated on the lock
				// date itself passes and one dated the day before fails.
				if (businessEvent.DateOccurred.Date.CompareTo(lockDate.Value.Date) < 0)
				{
					args.Result.Code = ValidationCodes.LockDateInDateOccurredPeriod;
					return false;
				}
				// An event that already exists still fails if the repository reports journal
				// transactions for its id dated before the lock date; new ids skip this query.
				if (!businessEvent.Id.IsNew() && GetJournalTransactionRepository((ISAPICompanyFile)cf).HasJournalTransactionsBeforeDate(ds, businessEvent.Id, (DateTime)lockDate))
				{
					args.Result.Code = ValidationCodes.LockDateInDateOccurredPeriod;
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Determines whether the date occured is on or after the previous financial year
		/// </summary>
		/// <param name="businessObject">The business object.</param>
		/// <param name="args">The business rule arguments.</param>
		public static bool ValidateDateOccurredBeforeFinancialYear(object businessObject, BusinessRuleArgs args)
		{
			if (businessObject is ISaleEvent && ((ISaleEvent)businessObject).IsHistorical)
				return true;

			if (businessObject is IPurchaseEvent && ((IPurchaseEvent)businessObject).IsHistorical)
				return true;

			var occurredEvent = ((IOccurredEvent)businessObject);
			var fyDate = args.Context.AccountingProperties.StartOfFinancialYear;

			if (occurredEvent.DateOccurred.Date.CompareTo(fyDate.Date) < 0)
			{
				// The helper chooses the error code from the entitlement, so this rule sets no
				// code itself.
				PreviousFinancialYearValidation.SetPreviousFinancialYearErrorCodeBaseOnEntitlement(args);
				return false;
			}
			return true;
		}

		/// <summary>
		/// Determines whether the date occured is on or after the posting conversion date
		/// </summary>
		/// <param name="businessObject">The business object.</param>
		/// <param name="args">The business rule arguments.</param>
		public static bool ValidateDateOccurredBeforeConversionMonth(object businessObject, BusinessRuleArgs args)
		{
			var businessEvent = ((IOccurredEvent)businessObject);

			if (businessObject is ISaleEvent && ((ISaleEvent)businessObject).IsHistorical)
				return true;

			if (businessObject is IPurchaseEvent && ((IPurchaseEvent)businessObject).IsHistorical)
				return true;

			var convertDate = args.Context.AccountingProperties.ConvertDate;

			// As with the other date rules, an event dated on the conversion date passes and only
			// earlier dates fail.
			if (businessEvent.DateOccurred.Date.CompareTo(convertDate.Date) < 0)
			{
				args.Result.Code = ValidationCodes.AmendedEventDateOccurredBeforeConversionMonth;
				return false;
			}
			return true;
		}

		private static IJournalTransactionRepository GetJournalTransactionRepository(ISAPICompanyFile companyFile)
		{
			// The as-cast yields null when the repository returned for journal transactions does
			// not implement IJournalTransactionRepository.
			return companyFile.RepositoryFactory.GetRepository<VALNEVIK.Huxley.Services.API.Entities.ISAPIJournalTransaction>() as IJournalTransactionRepository;
		}

		private static DateTime? GetLockPeriodDate(BusinessRuleArgs args)
		{
			DateTime? lockPeriodDate = null;

			var preferences = args.Context.Preferences;
			if (preferences.LockPeriods)
			{
				// The lock date is returned only when preferences enable lock periods.
				lockPeriodDate = preferences.LockDate;
			}
			return lockPeriodDate;
		}

		/// <summary>
		/// Determines whether [the date occurred] is on or after conversion month.
		/// </summary>
		/// <param name="businessObject">The business object.</param>
		/// <param name="args">The business rule arguments.</param>
		public static bool ValidateDateOccurredOnOrAfterConversionMonth(object businessObject, BusinessRuleArgs args)
		{
			// This rule is the reverse of the before-conversion rule: historical sale and purchase
			// events must be dated strictly before the conversion date, and every other object
			// passes.
			var convertDate = args.Context.AccountingProperties.ConvertDate;

			if (businessObject is ISaleEvent)
			{
				var businessEvent = ((ISaleEvent)businessObject);
				// For example, a historical sale dated on the conversion date itself fails here.
				if (businessEvent.IsHistorical && businessEvent.DateOccurred.Date.CompareTo(convertDate.Date) >= 0)
				{
					args.Result.Code = ValidationCodes.DateOccurredIsOnOrAfterConversionMonth;
					return false;
				}
			}
			if (businessObject is IPurchaseEvent)
			{
				var businessEvent = ((IPurchaseEvent)businessObject);
				if (businessEvent.IsHistorical && businessEvent.DateOccurred.Date.CompareTo(convertDate.Date) >= 0)
				{
					args.Result.Code = ValidationCodes.DateOccurredIsOnOrAfterConversionMonth;
					return false;
				}
			}
			return true;
		}
	}
}
