/*
 * Business rules for payroll categories: the linked account must exist, the STP and STP2 category
 * mappings must be valid for the category type, and existing wages or deduction categories warn
 * when their STP or STP2 category is changed to one of three ETP categories. The change rules load
 * the stored category through the matching service with args.DataSession and compare its category
 * with the incoming object's. Every rule returns true to pass, or sets args.Result.Code and
 * returns false.
 */
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.Services.PayrollAU;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.PayrollAU.Services;
using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.Services.PayrollAU.EventManagement.Stp;
using VALNEVIK.Huxley.ValidationFramework;
using System.Collections.Generic;
using HUX = VALNEVIK.Huxley.API.Entities.PayrollAU;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
	public static class PayrollCategoryValidation
	{
		public static bool ValidAccountId(object businessObject, BusinessRuleArgs args)
		{
			var payrollCategory = (HUX.IPayrollCategory)businessObject;
			// A category without an account passes; a set AccountId must match an existing
			// account.
			if (payrollCategory.AccountId.HasValue)
			{
				if (!EntityValidation.EntityIdExists<ISAPIAccount>(args.CompanyFile, args.DataSession as IUnitOfWork, payrollCategory.AccountId.Value))
				{
					args.Result.Code = ValidationCodes.InvalidAccountForPayrollCategory;
					return false;
				}
			}
			return true;
		}

		public static bool ValidStpCategory(object businessObject, BusinessRuleArgs args)
		{
			// Expense and entitlement categories are exempt from the STP mapping check.
			if (businessObject is HUX.IExpensePayrollCategory ||
				businessObject is HUX.IEntitlementPayrollCategory)
			{
				return true;
			}


			if (!StpCategoryHelper.IsValidStpMapping(businessObject as HUX.IPayrollCategoryBase))
			{
				args.Result.Code = ValidationCodes.InvalidStpCategoryForPayrollCategory;
				return false;
			}

			return true;
		}


		public static bool STPCategoryChangedToETP(object businessObject, BusinessRuleArgs args)
		{
			// New categories have no stored version to compare with, and types other than wages or
			// deduction are not checked, so both pass.
			if (!(businessObject is HUX.IWagesPayrollCategory || businessObject is HUX.IDeductionPayrollCategory) || ((HUX.IPayrollCategoryBase)businessObject).IsNew)
			{
				return true;
			}

			bool shouldTriggerWarning = false;

			if (businessObject is HUX.IWagesPayrollCategory)
			{
				var originalWagesPayrollCategory = args.Context.GetObjectById<ISAPIWagesPayrollCategoryService, HUX.IWagesPayrollCategory>(
					args.DataSession,
					((HUX.IWagesPayrollCategory)businessObject).Id
				);
				// The stored StpCategory is the previous value and the incoming object's is the
				// current value.
				shouldTriggerWarning = ShouldChangeInPayrollCategoryTriggerETPWarning(originalWagesPayrollCategory.StpCategory, ((HUX.IPayrollCategoryBase)businessObject).StpCategory);
			}
			else if (businessObject is HUX.IDeductionPayrollCategory)
			{
				var originalWagesPayrollCategory = args.Context.GetObjectById<ISAPIDeductionPayrollCategoryService, HUX.IDeductionPayrollCategory>(
					args.DataSession,
					((HUX.IDeductionPayrollCategory)businessObject).Id
				);
				shouldTriggerWarning = ShouldChangeInPayrollCategoryTriggerETPWarning(originalWagesPayrollCategory.StpCategory, ((HUX.IPayrollCategoryBase)businessObject).StpCategory);
			}


			if (!shouldTriggerWarning)
			{
				return true;
			}

			// A triggered warning is reported the same way as a failure: it sets the warning code
			// and returns false.
			args.Result.Code = ValidationCodes.STPCategoryChangedWarning;
			return false;
		}

		/// <summary>
		/// Warns only when all three conditions hold: the previous category is not Nothing, the
		/// current category is in the ETP list, and the value changed. Example: Nothing to an ETP
		/// category gives false, and an unchanged ETP category also gives false.
		/// </summary>
		private static bool ShouldChangeInPayrollCategoryTriggerETPWarning(STPCategory previous, STPCategory current)
		{
			var etpWarningCategories = new List<STPCategory>
			{
				STPCategory.IncomeETPCashedOutCode3LumpSum,
				STPCategory.IncomeETPCashedOutCode3LumpSumConsiderPaymentApplied,
				STPCategory.IncomeETPCashedOutCode3NotCashOut
			};

			return previous != STPCategory.Nothing && etpWarningCategories.Contains(current) && previous != current;
		}

		public static bool ValidStp2Category(object businessObject, BusinessRuleArgs args)
		{
			// Only deduction, superannuation and wages categories are checked against the STP2
			// mapping; any other object passes.
			if (IsValidatedStp2CategoryType(businessObject))
			{
				if (!StpCategoryHelper.IsValidStp2Mapping(businessObject as HUX.IPayrollCategoryBase))
				{
					args.Result.Code = ValidationCodes.InvalidStp2CategoryForPayrollCategory;
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Same flow as STPCategoryChangedToETP, applied to Stp2Category and reporting
		/// STP2CategoryChangedWarning.
		/// </summary>
		public static bool Stp2CategoryChangedToETP(object businessObject, BusinessRuleArgs args)
		{
			if (!(businessObject is HUX.IWagesPayrollCategory || businessObject is HUX.IDeductionPayrollCategory) || ((HUX.IPayrollCategoryBase)businessObject).IsNew)
			{
				return true;
			}

			bool shouldTriggerWarning = false;

			if (businessObject is HUX.IWagesPayrollCategory)
			{
				var originalWagesPayrollCategory = args.Context.GetObjectById<ISAPIWagesPayrollCategoryService, HUX.IWagesPayrollCategory>(
					args.DataSession,
					((HUX.IWagesPayrollCategory)businessObject).Id
				);
				// The same ETP list and conditions apply to the STP2 values.
				shouldTriggerWarning = ShouldChangeInPayrollCategoryTriggerETPWarning(originalWagesPayrollCategory.Stp2Category, ((HUX.IPayrollCategoryBase)businessObject).Stp2Category);
			}
			else if (businessObject is HUX.IDeductionPayrollCategory)
			{
				var originalWagesPayrollCategory = args.Context.GetObjectById<ISAPIDeductionPayrollCategoryService, HUX.IDeductionPayrollCategory>(
					args.DataSession,
					((HUX.IDeductionPayrollCategory)businessObject).Id
				);
				shouldTriggerWarning = ShouldChangeInPayrollCategoryTriggerETPWarning(originalWagesPayrollCategory.Stp2Category, ((HUX.IPayrollCategoryBase)businessObject).Stp2Category);
			}


			if (!shouldTriggerWarning)
			{
				return true;
			}

			args.Result.Code = ValidationCodes.STP2CategoryChangedWarning;
			return false;
		}

		private static bool IsValidatedStp2CategoryType(object payrollCategoryType)
		{
			// List of non-Fringe-Benefit categories
			if (payrollCategoryType is HUX.IDeductionPayrollCategory ||
				payrollCategoryType is HUX.ISuperannuationPayrollCategory ||
				payrollCategoryType is HUX.IWagesPayrollCategory)
			{
				return true;
			}

			return false;
		}
	}
}
