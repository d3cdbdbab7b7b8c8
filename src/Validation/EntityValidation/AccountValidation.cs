/*
 * Each public method is a business rule for an account that takes the object being saved and a
 * BusinessRuleArgs, and returns true when the rule holds. When a rule is broken, the method writes
 * one validation code into e.Result.Code and returns false. Rules that need stored data create an
 * account, budget, profit-split or default-account service from e.CompanyFile for each call, and
 * pass e.DataSession to the queries that accept it. Many rules compare a current property with its
 * Tracked counterpart to react only to changes, and skip accounts whose Id reports IsNew. The only
 * state shared between rules is the level constants, so the code itself imposes no order on the
 * calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.Presentation.API.PresentationEntities;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Utilities;
using VALNEVIK.Huxley.Utilities.Context;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation;

/// <summary>
/// Provides business rule validation for Account entities including account type, sub-type, identifier format, header rules, currency changes and linked object checks.
/// </summary>
public static class AccountValidation
{
	/// <summary>
	/// Level given to top-level system accounts.
	/// </summary>
	private const int LEVEL_SYSTEM_ACCOUNT = 1;
	/// <summary>
	/// Deepest level at which an account may exist; ValidationHeaderLevel forbids a header at
	/// exactly this level.
	/// </summary>
	public const int LEVEL_MAX = 4;

	/// <summary>
	/// Fails only when SubType is SubAccountType.Unknown; any other sub-type passes.
	/// </summary>
	public static bool TestSubTypeUnknown(object businessObject, BusinessRuleArgs e)
	{
		if (((IAccount)businessObject).SubType == SubAccountType.Unknown)
		{
			e.Result.Code = ValidationCodes.MSG_ACCOUNT_TYPE_IS_REQUIRED;
			return false;
		}
		return true;
	}

	/// <summary>
	/// Fails only when AccountType is AccountType.Unknown.
	/// </summary>
	public static bool TestAccountTypeUnknown(object businessObject, BusinessRuleArgs e)
	{
		if (((IAccount)businessObject).AccountType == AccountType.Unknown)
		{
			e.Result.Code = ValidationCodes.MSG_ACCOUNT_CLASSIFICATION_IS_REQUIRED;
			return false;
		}
		return true;
	}

	/// <summary>
	/// Looks through every account that the profit-split service reports as used. Ids that are
	/// absent pass. The rule fails only when a used entry has the same Id but a different IsHeader
	/// value, so an account in a profit split cannot switch between header and detail in either
	/// direction.
	/// </summary>
	public static bool ValidationAccountHeaderDetailChangeForProfitSplit(object businessObject, BusinessRuleArgs e)
	{
		IAccount account = (IAccount)businessObject;
		if (e.CompanyFile.Application.CreateService<IProfitSplitService>(e.CompanyFile).GetAllUsedAccounts().Any((IAccountLookup x) =>
		{
			if (((IEntity)x).Id == ((IEntity)account).Id)
			{
				return x.IsHeader != account.IsHeader;
			}
			return false;
		}))
		{
			e.Result.Code = ValidationCodes.MSG_CANNOT_CHANGE_TO_HEADER_IF_ACCOUNT_IS_USED_IN_PROFIT_SPLIT;
			return false;
		}
		return true;
	}

	/// <summary>
	/// An empty or null identifier passes here because the format rules report a missing
	/// identifier. Otherwise every stored account with the same identifier is fetched, and the rule
	/// fails if any of them has a different Id. This excludes the record being re-saved from
	/// clashing with itself.
	/// </summary>
	public static bool ValidationIdentifierIsUnique(object businessObject, BusinessRuleArgs e)
	{
		ISAPICompanyFile sAPICompanyFile = (ISAPICompanyFile)e.CompanyFile;
		IDataSession dataSession = e.DataSession;
		IAccount account = (IAccount)businessObject;
		if (string.IsNullOrEmpty(account.Identifier))
		{
			return true;
		}
		if (((ISAPIAccountService)sAPICompanyFile.Application.CreateService<IAccountService>(sAPICompanyFile)).GetAccountsByIdentifier((IDataSession)dataSession, account.Identifier).Any((ISAPIAccount a) => ((IEntity)a).Id != ((IEntity)account).Id))
		{
			e.Result.Code = ValidationCodes.MSG_UNIQUE_NAME;
			return false;
		}
		return true;
	}

	/// <summary>
	/// Applies only when the company uses numeric identifiers (UseAlphaAccountIdentifier is false).
	/// It checks presence, then the pattern, then the type digit, in that order. The order matters:
	/// ValidAccountIdentifierType takes Substring(0, 1), which would throw on an empty string.
	/// </summary>
	public static bool ValidationNonAlphaNumericIdentifierFormat(object businessObject, BusinessRuleArgs e)
	{
		if (!e.Context.Preferences.UseAlphaAccountIdentifier)
		{
			IAccount account = (IAccount)businessObject;
			if (string.IsNullOrEmpty(account.Identifier))
			{
				e.Result.Code = ValidationCodes.MSG_ACCOUNT_NUMBER_IS_REQUIRED;
				return false;
			}
			// Exactly one digit, a hyphen and four digits, anchored at both ends; "1-1100"
			// matches, while "11100" and "1-110" do not.
			if (!new Regex("^[0-9]{1}-[0-9]{4}$").IsMatch(account.Identifier))
			{
				e.Result.Code = ValidationCodes.MSG_ACCBALANCE_INCORRECT_ACCOUNT_NUMBER_FORMAT;
				return false;
			}
			if (!ValidAccountIdentifierType(account.AccountType, account.Identifier))
			{
				e.Result.Code = ValidationCodes.MSG_ACCOUNT_IDENTIFIER_INVALID_TYPE;
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Applies only under alphanumeric identifiers: the identifier must be present and at most 10
	/// characters long. For example, "ABC-1234" (8 characters) passes and "ABCDEF-12345" (12) fails
	/// with the format code.
	/// </summary>
	public static bool ValidationAlphaNumericIdentifierFormat(object businessObject, BusinessRuleArgs e)
	{
		if (e.Context.Preferences.UseAlphaAccountIdentifier)
		{
			IAccount account = (IAccount)businessObject;
			if (string.IsNullOrEmpty(account.Identifier))
			{
				e.Result.Code = ValidationCodes.MSG_ACCOUNT_NUMBER_IS_REQUIRED;
				return false;
			}
			if (account.Identifier.Length <= 10)
			{
				return true;
			}
			e.Result.Code = ValidationCodes.MSG_ACCBALANCE_INCORRECT_ACCOUNT_NUMBER_FORMAT;
			return false;
		}
		return true;
	}

	/// <summary>
	/// Parses the first character as an integer and requires it to be a defined AccountType value
	/// equal to the account's own type. With "3-2000", the result is 3, so the rule passes only
	/// when (int)accountType is 3. A non-digit first character fails TryParse and returns false.
	/// Callers must pass a non-empty value.
	/// </summary>
	private static bool ValidAccountIdentifierType(AccountType accountType, string value)
	{
		if (int.TryParse(value.Substring(0, 1), out var result))
		{
			if (Enum.IsDefined(typeof(AccountType), result) && (int)accountType == result)
			{
				return true;
			}
			return false;
		}
		return false;
	}

	/// <summary>
	/// Detail accounts must carry a tax code. Headers are exempt, so a header with a null TaxCodeId
	/// passes.
	/// </summary>
	public static bool ValidationIsTaxCodeSet(object businessObject, BusinessRuleArgs e)
	{
		ISAPIAccount sAPIAccount = (ISAPIAccount)businessObject;
		if (!((IAccount)sAPIAccount).IsHeader && !((IAccount)sAPIAccount).TaxCodeId.HasValue)
		{
			e.Result.Code = ValidationCodes.MSG_TAXCODEID_REQUIRED;
			return false;
		}
		return true;
	}

	/// <summary>
	/// Checked only when a foreign currency is set; with no currency the rule passes.
	/// </summary>
	public static bool ValidationCurrencyAllowed(object businessObject, BusinessRuleArgs e)
	{
		ISAPIAccount sAPIAccount = (ISAPIAccount)businessObject;
		if (((IAccount)sAPIAccount).ForeignCurrencyId.HasValue)
		{
			bool useMultiCurrency = e.Context.Preferences.UseMultiCurrency;
			bool isBalanceSheetAccount = ((IAccount)sAPIAccount).IsBalanceSheetAccount;
			// The local named isPostable is true for a system account that is neither postable nor
			// a header. Such an account is refused a foreign currency by the condition below.
			bool isPostable = sAPIAccount.IsSystem && !((IAccount)sAPIAccount).IsPostable && !((IAccount)sAPIAccount).IsHeader;
			// Fails when multi-currency is off, the account is not a balance-sheet account, the
			// account is a header, or isPostable is true. Example: multi-currency on,
			// balance-sheet, non-header and non-system passes.
			if ((!useMultiCurrency || !isBalanceSheetAccount || ((IAccount)sAPIAccount).IsHeader) ? true : isPostable)
			{
				e.Result.Code = ValidationCodes.MSG_ACCBALANCE_BALANCE_SHEET_ONLY;
				return false;
			}
		}
		return true;
	}

	public static bool ValidationHasCurrencyBeenEntered(object businessObject, BusinessRuleArgs e)
	{
		_ = (ISAPIAccount)businessObject;
		return true;
	}

	/// <summary>
	/// Existing accounts only. The currency change is tested first, so the service query runs only
	/// when ForeignCurrencyId differs from TrackedCurrencyId. Then the rule fails if the account is
	/// one of the company file's default accounts.
	/// </summary>
	public static bool ValidationCantChangeCurrencyIfLinkedAccount(object businessObject, BusinessRuleArgs e)
	{
		ISAPIAccount account = (ISAPIAccount)businessObject;
		ISAPICompanyFile sAPICompanyFile = (ISAPICompanyFile)e.CompanyFile;
		IDataSession dataSession = e.DataSession;
		if (!((IEntity)account).Id.IsNew() && ((IAccount)account).ForeignCurrencyId != account.TrackedCurrencyId.Value && ((ISAPIAccountService)sAPICompanyFile.Application.CreateService<IAccountService>(sAPICompanyFile)).IsDefaultAccount(dataSession, ((IEntity)account).Id))
		{
			e.Result.Code = ValidationCodes.MSG_ACCBALANCE_CANNOT_CHANGE_CURRENCY_IF_ACCOUNT_DEFINED;
			return false;
		}
		return true;
	}

	/// <summary>
	/// Same gate as the linked-account rule: an existing account whose currency changed fails if
	/// any tax code links to it.
	/// </summary>
	public static bool ValidationCantChangeCurrencyIfLinkedTaxCode(object businessObject, BusinessRuleArgs e)
	{
		ISAPICompanyFile sAPICompanyFile = (ISAPICompanyFile)e.CompanyFile;
		IDataSession dataSession = e.DataSession;
		ISAPIAccount account = (ISAPIAccount)businessObject;
		if (!((IEntity)account).Id.IsNew() && ((IAccount)account).ForeignCurrencyId != account.TrackedCurrencyId.Value && ((ISAPIAccountService)sAPICompanyFile.Application.CreateService<IAccountService>(sAPICompanyFile)).HasLinkedTaxCode(dataSession, ((IEntity)account).Id))
		{
			e.Result.Code = ValidationCodes.MSG_ACCBALANCE_CANNOT_CHANGE_CURRENCY_IF_TAXCODE_DEFINED;
			return false;
		}
		return true;
	}

	/// <summary>
	/// One service instance answers both queries. Either a posted transaction or a cash template
	/// that references the account blocks the currency change.
	/// </summary>
	public static bool ValidationCantChangeCurrencyIfLinkedTransaction(object businessObject, BusinessRuleArgs e)
	{
		ISAPICompanyFile sAPICompanyFile = (ISAPICompanyFile)e.CompanyFile;
		ISAPIAccount account = (ISAPIAccount)businessObject;
		IDataSession dataSession = e.DataSession;
		if (!((IEntity)account).Id.IsNew() && ((IAccount)account).ForeignCurrencyId != account.TrackedCurrencyId.Value)
		{
			ISAPIAccountService sAPIAccountService = (ISAPIAccountService)sAPICompanyFile.Application.CreateService<IAccountService>(sAPICompanyFile);
			if (sAPIAccountService.HasLinkedTransaction(dataSession, ((IEntity)account).Id) || sAPIAccountService.HasLinkedCashTemplate(dataSession, ((IEntity)account).Id))
			{
				e.Result.Code = ValidationCodes.MSG_ACCBALANCE_CANNOT_CHANGE_CURRENCY_IF_HAS_TRANSACTIONS;
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Applies only to profit-and-loss accounts whose opening balance differs from the tracked
	/// value.
	/// </summary>
	public static bool ValidationOpeningBalance(object businessObject, BusinessRuleArgs e)
	{
		_ = (ISAPICompanyFile)e.CompanyFile;
		ISAPIAccount iSAPIAccount = (ISAPIAccount)businessObject;
		if (((IAccount)iSAPIAccount).IsProfitAndLossAccount && ((IAccount)iSAPIAccount).OpeningBalance.Value != iSAPIAccount.TrackedOpeningBalance.Value)
		{
			IAccountingProperties accountingProperties = e.CompanyFile.AccountingProperties;
			// Works out which financial year the conversion date falls in, using the last fiscal
			// month and the current fiscal year; the period output is discarded.
			DateUtility.GetFinancialYearAndPeriod(accountingProperties.ConvertDate, isTaxPeriod: false, accountingProperties.LastFiscalMonth, accountingProperties.CurrentFiscalYear, out var year, out var _);
			// Fails when conversion happened on or before the start of the current financial year,
			// or when more than one year separates them. For example, a conversion year two behind
			// CurrentFiscalYear gives a difference of 2 and fails, while a difference of 1 does
			// not fail this test.
			if (accountingProperties.ConvertDate <= accountingProperties.StartOfFinancialYear || accountingProperties.CurrentFiscalYear - year > 1)
			{
				e.Result.Code = ValidationCodes.MSG_PL_OPENING_BALANCE_CANT_SET;
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// A header at LEVEL_MAX would have no level left for children, so a header at exactly that
	/// level fails; detail accounts at that level pass.
	/// </summary>
	public static bool ValidationHeaderLevel(object businessObject, BusinessRuleArgs e)
	{
		IAccount iAccount = (IAccount)businessObject;
		if (iAccount.Level == LEVEL_MAX && iAccount.IsHeader)
		{
			e.Result.Code = ValidationCodes.MSG_ACCOUNT_CANT_ADD_HEADER_FOR_LEVEL_MAX;
			return false;
		}
		return true;
	}

	/// <summary>
	/// The service is created before the product check, but it is queried only for other products.
	/// </summary>
	public static bool ValidationLinkedToPayrollCategory(object businessObject, BusinessRuleArgs e)
	{
		ISAPICompanyFile sAPICompanyFile = (ISAPICompanyFile)e.CompanyFile;
		ISAPIAccount iSAPIAccount = (ISAPIAccount)businessObject;
		IDataSession dataSession = e.DataSession;
		ISAPIAccountService sAPIAccountService = (ISAPIAccountService)sAPICompanyFile.Application.CreateService<IAccountService>(sAPICompanyFile);
		// These two product codes skip the payroll link check entirely.
		if (sAPICompanyFile.ProductProfile.ProductCode == ProductCode.AccountantEdition || sAPICompanyFile.ProductProfile.ProductCode == ProductCode.BusinessPro)
		{
			return true;
		}
		// Only headers are checked; a detail account linked to a payroll category passes.
		if (((IAccount)iSAPIAccount).IsHeader && sAPIAccountService.HasLinkedPayrollCategory(dataSession, ((IEntity)iSAPIAccount).Id))
		{
			e.Result.Code = ValidationCodes.MSG_ACCOUNT_LINKED_TO_PAYROLL_CATEGORY;
			return false;
		}
		return true;
	}

	/// <summary>
	/// The account service created here is discarded; only the budget service is queried.
	/// </summary>
	public static bool ValidationHeaderBudgets(object businessObject, BusinessRuleArgs e)
	{
		ISAPIAccount iSAPIAccount = (ISAPIAccount)businessObject;
		ICompanyFile companyFile = e.CompanyFile;
		IDataSession dataSession = e.DataSession;
		_ = (ISAPIAccountService)companyFile.Application.CreateService<IAccountService>(companyFile);
		ISAPIAccountBudgetService sAPIAccountBudgetService = (ISAPIAccountBudgetService)companyFile.Application.CreateService<IAccountBudgetService>(companyFile);
		// Fires only on a detail-to-header change (IsHeader true while TrackedIsHeader is false)
		// when a non-zero budget exists.
		if (((IAccount)iSAPIAccount).IsHeader && !iSAPIAccount.TrackedIsHeader.Value && sAPIAccountBudgetService.HasNonZeroBudget(dataSession, ((IEntity)iSAPIAccount).Id))
		{
			e.Result.Code = ValidationCodes.MSG_ACCOUNT_CHANGE_HEADER_WITH_VALUES;
			return false;
		}
		return true;
	}

	/// <summary>
	/// Guards the same detail-to-header change against existing amounts. Both failures below use
	/// the same code.
	/// </summary>
	public static bool ValidationHeaderRegisterValues(object businessObject, BusinessRuleArgs e)
	{
		ISAPIAccount account = (ISAPIAccount)businessObject;
		ICompanyFile companyFile = e.CompanyFile;
		IDataSession dataSession = e.DataSession;
		ISAPIAccountService sAPIAccountService = (ISAPIAccountService)companyFile.Application.CreateService<IAccountService>(companyFile);
		if (((IAccount)account).IsHeader && !account.TrackedIsHeader.Value)
		{
			// Any non-zero register total for the account blocks the conversion.
			if (sAPIAccountService.CalculateAccountRegisterTotal(dataSession, (IAccount)account) != 0m)
			{
				e.Result.Code = ValidationCodes.MSG_ACCOUNT_CHANGE_HEADER_WITH_VALUES;
				return false;
			}
			// A profit-and-loss account with a non-zero opening balance also blocks it, even when
			// the register total is zero.
			if (((IAccount)account).IsProfitAndLossAccount && ((IAccount)account).OpeningBalance.Value != 0m)
			{
				e.Result.Code = ValidationCodes.MSG_ACCOUNT_CHANGE_HEADER_WITH_VALUES;
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// New accounts are skipped before the balance is fetched. The current balance is read by Id
	/// alone, without the data session.
	/// </summary>
	public static bool ValidationHeaderCurrentBalance(object businessObject, BusinessRuleArgs e)
	{
		ISAPIAccount iSAPIAccount = (ISAPIAccount)businessObject;
		ISAPICompanyFile sAPICompanyFile = (ISAPICompanyFile)e.CompanyFile;
		if (!((IEntity)iSAPIAccount).Id.IsNew() && ((IAccount)iSAPIAccount).IsHeader && !iSAPIAccount.TrackedIsHeader.Value && sAPICompanyFile.Application.CreateService<IAccountService>(sAPICompanyFile).GetCurrentBalance(((IEntity)iSAPIAccount).Id) != 0m)
		{
			e.Result.Code = ValidationCodes.MSG_CHANGE_HEADER_WITH_BALANCE;
			return false;
		}
		return true;
	}

	/// <summary>
	/// This and the following header rules check the current IsHeader flag, not a change in it. An
	/// existing header that becomes linked therefore fails on its next save as well.
	/// </summary>
	public static bool ValidationHeaderLinkedTaxCode(object businessObject, BusinessRuleArgs e)
	{
		ISAPICompanyFile sAPICompanyFile = (ISAPICompanyFile)e.CompanyFile;
		ISAPIAccount account = (ISAPIAccount)businessObject;
		IDataSession dataSession = e.DataSession;
		if (((IAccount)account).IsHeader && ((ISAPIAccountService)sAPICompanyFile.Application.CreateService<IAccountService>(sAPICompanyFile)).HasLinkedTaxCode(dataSession, ((IEntity)account).Id))
		{
			e.Result.Code = ValidationCodes.MSG_ACCOUNT_NONHEADER_LINKED_TO_TAXCODE;
			return false;
		}
		return true;
	}

	public static bool ValidationHeaderLinkedCard(object businessObject, BusinessRuleArgs e)
	{
		ISAPICompanyFile sAPICompanyFile = (ISAPICompanyFile)e.CompanyFile;
		ISAPIAccount account = (ISAPIAccount)businessObject;
		IDataSession dataSession = e.DataSession;
		if (((IAccount)account).IsHeader && ((ISAPIAccountService)sAPICompanyFile.Application.CreateService<IAccountService>(sAPICompanyFile)).HasLinkedCard(dataSession, ((IEntity)account).Id))
		{
			e.Result.Code = ValidationCodes.MSG_ACCOUNT_NONHEADER_LINKED_TO_CARD;
			return false;
		}
		return true;
	}

	public static bool ValidationHeaderLinkedTransactions(object businessObject, BusinessRuleArgs e)
	{
		ISAPICompanyFile sAPICompanyFile = (ISAPICompanyFile)e.CompanyFile;
		ISAPIAccount account = (ISAPIAccount)businessObject;
		IDataSession dataSession = e.DataSession;
		if (((IAccount)account).IsHeader && ((ISAPIAccountService)sAPICompanyFile.Application.CreateService<IAccountService>(sAPICompanyFile)).HasLinkedTransaction(dataSession, ((IEntity)account).Id))
		{
			e.Result.Code = ValidationCodes.MSG_ACCOUNT_CANNOT_HAVE_LINKED_TRANSACTION;
			return false;
		}
		return true;
	}

	/// <summary>
	/// New business objects are skipped. Either a cash template or another template that references
	/// the header fails the rule.
	/// </summary>
	public static bool ValidationHeaderLinkedTemplate(object businessObject, BusinessRuleArgs e)
	{
		ISAPICompanyFile sAPICompanyFile = (ISAPICompanyFile)e.CompanyFile;
		ISAPIAccount account = (ISAPIAccount)businessObject;
		IDataSession dataSession = e.DataSession;
		if (((IAccount)account).IsHeader && !((IBusinessObject)account).IsNew)
		{
			ISAPIAccountService sAPIAccountService = (ISAPIAccountService)sAPICompanyFile.Application.CreateService<IAccountService>(sAPICompanyFile);
			if (sAPIAccountService.HasLinkedCashTemplate(dataSession, ((IEntity)account).Id) || sAPIAccountService.HasLinkedTemplate(dataSession, ((IEntity)account).Id))
			{
				e.Result.Code = ValidationCodes.MSG_ACCOUNT_CANNOT_HAVE_LINKED_TEMPLATE;
				return false;
			}
		}
		return true;
	}

	public static bool ValidationHeaderLinkedInventory(object businessObject, BusinessRuleArgs e)
	{
		ISAPICompanyFile sAPICompanyFile = (ISAPICompanyFile)e.CompanyFile;
		ISAPIAccount account = (ISAPIAccount)businessObject;
		IDataSession dataSession = e.DataSession;
		if (((IAccount)account).IsHeader && ((ISAPIAccountService)sAPICompanyFile.Application.CreateService<IAccountService>(sAPICompanyFile)).HasLinkedInventory(dataSession, ((IEntity)account).Id))
		{
			e.Result.Code = ValidationCodes.MSG_ACCOUNT_CANNOT_HEADER_LINKED_TO_INVENTORY;
			return false;
		}
		return true;
	}

	public static bool ValidationHeaderLinkedJobBalance(object businessObject, BusinessRuleArgs e)
	{
		ISAPICompanyFile sAPICompanyFile = (ISAPICompanyFile)e.CompanyFile;
		ISAPIAccount account = (ISAPIAccount)businessObject;
		IDataSession dataSession = e.DataSession;
		if (((IAccount)account).IsHeader && ((ISAPIAccountService)sAPICompanyFile.Application.CreateService<IAccountService>(sAPICompanyFile)).HasLinkedJobBalance(dataSession, ((IEntity)account).Id))
		{
			e.Result.Code = ValidationCodes.MSG_ACCOUNT_LINKED_TO_JOB_BALANCE;
			return false;
		}
		return true;
	}

	public static bool ValidationHeaderLinkedJobBudget(object businessObject, BusinessRuleArgs e)
	{
		ISAPICompanyFile sAPICompanyFile = (ISAPICompanyFile)e.CompanyFile;
		ISAPIAccount account = (ISAPIAccount)businessObject;
		IDataSession dataSession = e.DataSession;
		if (((IAccount)account).IsHeader && ((ISAPIAccountService)sAPICompanyFile.Application.CreateService<IAccountService>(sAPICompanyFile)).HasLinkedJobBudget(dataSession, ((IEntity)account).Id))
		{
			e.Result.Code = ValidationCodes.MSG_ACCOUNT_LINKED_TO_JOB_BUDGET;
			return false;
		}
		return true;
	}

	/// <summary>
	/// A header that is one of the company file's default accounts fails.
	/// </summary>
	public static bool ValidationHeaderIsLinkedAccount(object businessObject, BusinessRuleArgs e)
	{
		ISAPICompanyFile sAPICompanyFile = (ISAPICompanyFile)e.CompanyFile;
		ISAPIAccount account = (ISAPIAccount)businessObject;
		IDataSession dataSession = e.DataSession;
		if (((IAccount)account).IsHeader && ((ISAPIAccountService)sAPICompanyFile.Application.CreateService<IAccountService>(sAPICompanyFile)).IsDefaultAccount(dataSession, ((IEntity)account).Id))
		{
			e.Result.Code = ValidationCodes.MSG_ACCOUNT_IS_REQUIRED_FOR_COMPANYFILE_SETTINGS;
			return false;
		}
		return true;
	}

	public static bool ValidationHeaderLinkedTimeBillingActivity(object businessObject, BusinessRuleArgs e)
	{
		ISAPICompanyFile sAPICompanyFile = (ISAPICompanyFile)e.CompanyFile;
		ISAPIAccount account = (ISAPIAccount)businessObject;
		IDataSession dataSession = e.DataSession;
		if (((IAccount)account).IsHeader && ((ISAPIAccountService)sAPICompanyFile.Application.CreateService<IAccountService>(sAPICompanyFile)).HasLinkedTimeBillingActivity(dataSession, ((IEntity)account).Id))
		{
			e.Result.Code = ValidationCodes.MSG_TIME_BILLING_ACTIVITY_ACCOUNT_LINKED_TO_HEADER;
			return false;
		}
		return true;
	}

	/// <summary>
	/// Only under alphanumeric identifiers. Any change of the header flag on an existing account
	/// fails, from detail to header and from header to detail.
	/// </summary>
	public static bool ValidationHeaderCannotChange(object businessObject, BusinessRuleArgs e)
	{
		if (!e.Context.Preferences.UseAlphaAccountIdentifier)
		{
			return true;
		}
		ISAPIAccount acct = (ISAPIAccount)businessObject;
		if (((IAccount)acct).IsHeader != (bool)acct.TrackedIsHeader && !((IBusinessObject)acct).IsNew)
		{
			e.Result.Code = ValidationCodes.MSG_DISALLOW_CHANGE_FROM_CHILD_TO_HEADER;
			return false;
		}
		return true;
	}

	/// <summary>
	/// Level 1 (LEVEL_SYSTEM_ACCOUNT) is reserved for system accounts; a non-system account at that
	/// level fails.
	/// </summary>
	public static bool ValidationLevel(object businessObject, BusinessRuleArgs e)
	{
		IAccount iAccount = (IAccount)businessObject;
		if (iAccount.Level == LEVEL_SYSTEM_ACCOUNT && !iAccount.IsSystem)
		{
			e.Result.Code = ValidationCodes.MSG_ACCOUNT_LEVEL;
			return false;
		}
		return true;
	}

	/// <summary>
	/// The minimum comes from the rule's single configured parameter. The rule is skipped for new
	/// accounts and when the count is not exactly one. An unparsable value leaves result at 0, so
	/// every non-negative level passes. With parameter "2", a level-1 account fails.
	/// </summary>
	public static bool ValidationMinLevel(object businessObject, BusinessRuleArgs e)
	{
		IAccount iAccount = (IAccount)businessObject;
		if (!((IEntity)iAccount).Id.IsNew() && e.Rule.Parameters.Count() == 1)
		{
			int.TryParse(e.Rule.Parameters.ElementAt(0).Value, out var result);
			if (iAccount.Level < result)
			{
				e.Result.Code = ValidationCodes.MSG_ACCOUNTBALANCE_LEVEL_MIN_ERROR;
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// With parameter "4", a level-5 account fails, a level-4 detail passes and a level-4 header
	/// fails, since headers must sit strictly above the limit. An unparsable parameter gives 0,
	/// which fails every positive level.
	/// </summary>
	public static bool ValidationMaxLevel(object businessObject, BusinessRuleArgs e)
	{
		IAccount iAccount = (IAccount)businessObject;
		if (!((IEntity)iAccount).Id.IsNew() && e.Rule.Parameters.Count() == 1)
		{
			int.TryParse(e.Rule.Parameters.ElementAt(0).Value, out var result);
			if (iAccount.Level > result || (iAccount.IsHeader && iAccount.Level >= result))
			{
				e.Result.Code = ValidationCodes.MSG_ACCOUNT_LEVEL_TO_DEEP;
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Guards existing accounts whose tracked sub-type was Bank or Credit and whose sub-type is now
	/// different. The change is blocked when transactions or cash templates reference the account.
	/// </summary>
	public static bool ValidationBankCreditSubType(object businessObject, BusinessRuleArgs e)
	{
		ISAPIAccount account = (ISAPIAccount)businessObject;
		ISAPICompanyFile sAPICompanyFile = (ISAPICompanyFile)e.CompanyFile;
		IDataSession dataSession = e.DataSession;
		if (!((IEntity)account).Id.IsNew() && ((IAccount)account).SubType != account.TrackedSubType.Value && ((SubAccountType)account.TrackedSubType == SubAccountType.Bank || (SubAccountType)account.TrackedSubType == SubAccountType.Credit))
		{
			ISAPIAccountService sAPIAccountService = (ISAPIAccountService)sAPICompanyFile.Application.CreateService<IAccountService>(sAPICompanyFile);
			if (sAPIAccountService.HasLinkedTransaction(dataSession, ((IEntity)account).Id) || sAPIAccountService.HasLinkedCashTemplate(dataSession, ((IEntity)account).Id))
			{
				e.Result.Code = ValidationCodes.MSG_BANKCREDIT_TYPE_CANT_CHANGE;
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Same trigger as ValidationBankCreditSubType, but with no data query. It picks the code from
	/// the tracked sub-type: Bank gives the bank message, and otherwise Credit gives the
	/// credit-card message.
	/// </summary>
	public static bool ValidationBankCreditSubTypeWasBankorCreditWarning(object businessObject, BusinessRuleArgs e)
	{
		ISAPIAccount iSAPIAccount = (ISAPIAccount)businessObject;
		if (!((IEntity)iSAPIAccount).Id.IsNew() && ((IAccount)iSAPIAccount).SubType != iSAPIAccount.TrackedSubType.Value && ((SubAccountType)iSAPIAccount.TrackedSubType == SubAccountType.Bank || (SubAccountType)iSAPIAccount.TrackedSubType == SubAccountType.Credit))
		{
			if ((SubAccountType)iSAPIAccount.TrackedSubType == SubAccountType.Bank)
			{
				e.Result.Code = ValidationCodes.MSG_WAS_A_BANK_ACCOUNT;
				return false;
			}
			e.Result.Code = ValidationCodes.MSG_WAS_A_CREDIT_CARD_ACCOUNT;
			return false;
		}
		return true;
	}

	/// <summary>
	/// An existing account that has just become a header fails if it is an Asset with sub-type Bank
	/// or a Liability with sub-type Credit. Other type and sub-type pairs may convert.
	/// </summary>
	public static bool ValidationBankCreditSubTypeToHeader(object businessObject, BusinessRuleArgs e)
	{
		ISAPIAccount iSAPIAccount = (ISAPIAccount)businessObject;
		if (!((IEntity)iSAPIAccount).Id.IsNew() && ((IAccount)iSAPIAccount).IsHeader && ((IAccount)iSAPIAccount).IsHeader != iSAPIAccount.TrackedIsHeader.Value && ((((IAccount)iSAPIAccount).AccountType == AccountType.Asset && ((IAccount)iSAPIAccount).SubType == SubAccountType.Bank) || (((IAccount)iSAPIAccount).AccountType == AccountType.Liability && ((IAccount)iSAPIAccount).SubType == SubAccountType.Credit)))
		{
			e.Result.Code = ValidationCodes.MSG_BANKCREDIT_TYPE_CANT_CHANGE_TO_HEADER;
			return false;
		}
		return true;
	}

	/// <summary>
	/// The opening balance of the current-earnings default account cannot differ from its tracked
	/// value.
	/// </summary>
	public static bool ValidationOpeningBalanceCurrentEarnings(object businessObject, BusinessRuleArgs e)
	{
		ISAPIAccount iSAPIAccount = (ISAPIAccount)businessObject;
		if (IsSystemCurrentEarningsAccount(iSAPIAccount, (ISAPICompanyFile)e.CompanyFile) && ((IAccount)iSAPIAccount).OpeningBalance.Value != (decimal)iSAPIAccount.TrackedOpeningBalance)
		{
			e.Result.Code = ValidationCodes.MSG_CURRENTEARNINGS_CANT_CHANGE_OPENING_BALANCE;
			return false;
		}
		return true;
	}

	/// <summary>
	/// New objects pass without a lookup. For existing ones, the stored copy may be loaded up to
	/// twice, once per check below.
	/// </summary>
	public static bool ValidationIsVisblePropertyChanged(object businessObject, BusinessRuleArgs e)
	{
		ISAPIAccount iSAPIAccount = (ISAPIAccount)businessObject;
		if (((IBusinessObject)iSAPIAccount).IsNew)
		{
			return true;
		}
		// Headers may not change their visibility flag.
		if (((IAccount)iSAPIAccount).IsHeader && IsChangingIsVisibleFlag(e.CompanyFile, iSAPIAccount))
		{
			e.Result.Code = ValidationCodes.MSG_CREATE_HEADER_RESTRICTIONS;
			return false;
		}
		// The current-earnings default account also may not change visibility.
		if (IsSystemCurrentEarningsAccount(iSAPIAccount, (ISAPICompanyFile)e.CompanyFile) && IsChangingIsVisibleFlag(e.CompanyFile, iSAPIAccount))
		{
			e.Result.Code = ValidationCodes.MSG_CURRENTEARNINGS_MUST_BE_VISABLE;
			return false;
		}
		return true;
	}

	/// <summary>
	/// Loads the stored account by Id through the generic business-object service and reports
	/// whether IsVisible differs from the in-memory object.
	/// </summary>
	private static bool IsChangingIsVisibleFlag(ICompanyFile companyFile, ISAPIAccount acct)
	{
		if (((IAccount)((IBusinessObjectService<IAccount>)companyFile.Application.CreateService<IAccountService>(companyFile)).GetItemById(((IEntity)acct).Id)).IsVisible == ((IAccount)acct).IsVisible)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Reads the account assigned to the CurrentEarnings default setting. HasValue must be returned
	/// as well, because GetValueOrDefault turns a null AccountId into 0. For example, null versus
	/// an account Id of 0 compares equal, yet the result is false.
	/// </summary>
	private static bool IsSystemCurrentEarningsAccount(ISAPIAccount account, ISAPICompanyFile companyFile)
	{
		int? accountId = ((IDefaultAccountSettingsService)companyFile.Application.CreateService<ISAPIDefaultAccountSettingsService>(companyFile)).GetDefaultAccount(DefaultAccountSettingType.CurrentEarnings).AccountId;
		int id = ((IEntity)account).Id;
		if (accountId.GetValueOrDefault() == id)
		{
			return accountId.HasValue;
		}
		return false;
	}

	public static bool ValidationOpeningBalanceHistoricalBalancing(object businessObject, BusinessRuleArgs e)
	{
		ISAPIAccount iSAPIAccount = (ISAPIAccount)businessObject;
		_ = (ISAPICompanyFile)e.CompanyFile;
		// Only the first HistoricalBalancing setting in the context is considered. If there is
		// none, or the opening balance is unchanged, the rule passes.
		if (((IAccount)iSAPIAccount).OpeningBalance.Value != (decimal)iSAPIAccount.TrackedOpeningBalance && e.Context.DefaultAccounts.Where((IDefaultAccountSetting a) => a.SettingType == DefaultAccountSettingType.HistoricalBalancing).FirstOrDefault() is IDefaultAccountSetting { AccountId: var accountId })
		{
			// Fails only when that setting's AccountId is present and equals this account's Id.
			if (accountId.HasValue && accountId.Value == ((IEntity)iSAPIAccount).Id)
			{
				e.Result.Code = ValidationCodes.MSG_CANT_CHANGE_OPENING_BALANCE_ASSIGNED_TO_HISTORICAL_BALANCING;
				return false;
			}
		}
		return true;
	}

	public static bool ValidateSubtypeChangeOnLinkedBankAccount(object businessObject, BusinessRuleArgs e)
	{
		_ = (ISAPICompanyFile)e.CompanyFile;
		ISAPIAccount account = (ISAPIAccount)businessObject;
		_ = e.DataSession;
		// Existing accounts whose tracked sub-type was Bank and has now changed are checked. The
		// first default setting whose AccountId equals this account's Id is selected; if there is
		// none, the rule passes.
		if (!((IBusinessObject)account).IsNew && ((IAccount)account).SubType != account.TrackedSubType.Value && (SubAccountType)account.TrackedSubType == SubAccountType.Bank && e.Context.DefaultAccounts.Where((IDefaultAccountSetting a) => a.AccountId.HasValue && a.AccountId.Value == ((IEntity)account).Id).FirstOrDefault() is IDefaultAccountSetting iDefaultAccountSetting)
		{
			ValidationCodes value;
			// Maps six setting types to their specific messages; the table is built on each call.
			Dictionary<DefaultAccountSettingType, ValidationCodes> dictionary = new Dictionary<DefaultAccountSettingType, ValidationCodes>
			{
				{
					DefaultAccountSettingType.Gst,
					ValidationCodes.MSG_CANT_CHANGE_SUB_TYPE_ASSIGNED_TO_BAS_REPORTING_GST
				},
				{
					DefaultAccountSettingType.SuspenseAccount,
					ValidationCodes.MSG_CANT_CHANGE_SUB_TYPE_ASSIGNED_TO_SUSPENSE_ACCOUNT
				},
				{
					DefaultAccountSettingType.GstOnInvoice,
					ValidationCodes.MSG_CANT_CHANGE_SUB_TYPE_ASSIGNED_TO_GST_ON_INVOICES
				},
				{
					DefaultAccountSettingType.EraAnomalyReceivingAccountId,
					ValidationCodes.MSG_CANT_CHANGE_SUB_TYPE_ASSIGNED_TO_ERA_RECEIVING_ACCOUNT
				},
				{
					DefaultAccountSettingType.FascRounding,
					ValidationCodes.MSG_CANT_CHANGE_SUB_TYPE_ASSIGNED_TO_GST_ROUNDING
				},
				{
					DefaultAccountSettingType.Fuel,
					ValidationCodes.MSG_CANT_CHANGE_SUB_TYPE_ASSIGNED_TO_FUEL_PAYMENTS
				}
			};
			// Setting types absent from the table pass here, so only the listed assignments
			// produce a specific message.
			if (dictionary.TryGetValue(iDefaultAccountSetting.SettingType, out value))
			{
				e.Result.Code = value;
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Applies to any sub-type change, not only changes from Bank, and answers with one general
	/// message.
	/// </summary>
	public static bool ValidateSubtypeChangeOnLinkedAccount(object businessObject, BusinessRuleArgs e)
	{
		_ = (ISAPICompanyFile)e.CompanyFile;
		ISAPIAccount account = (ISAPIAccount)businessObject;
		_ = e.DataSession;
		if (((IBusinessObject)account).IsNew)
		{
			return true;
		}
		if (((IAccount)account).SubType == (SubAccountType)account.TrackedSubType)
		{
			return true;
		}
		// The lifted comparison is false when a setting's AccountId is null, so unassigned
		// settings never match.
		if (!e.Context.DefaultAccounts.Any((IDefaultAccountSetting a) => a.AccountId == ((IEntity)account).Id))
		{
			return true;
		}
		e.Result.Code = ValidationCodes.MSG_CANT_CHANGE_SUB_TYPE_ASSIGNED_TO_COMPANYFILE_ACCOUNTS;
		return false;
	}

	/// <summary>
	/// Fails when ParentAccountId holds the account's own Id. The HasValue check keeps a null
	/// parent from matching an Id of 0 through GetValueOrDefault.
	/// </summary>
	public static bool ValidateAccountIsNotParent(object businessObject, BusinessRuleArgs e)
	{
		ISAPIAccount iSAPIAccount = (ISAPIAccount)businessObject;
		int id = ((IEntity)iSAPIAccount).Id;
		int? parentAccountId = iSAPIAccount.ParentAccountId;
		if (id == parentAccountId.GetValueOrDefault() && parentAccountId.HasValue)
		{
			e.Result.Code = ValidationCodes.MSG_CANT_ASSIGN_PARENT_AS_AN_ACCOUNT;
			return false;
		}
		return true;
	}

	/// <summary>
	/// Level-1 system accounts must have no parent.
	/// </summary>
	public static bool ValidateSystemAccountDoesNotHaveParent(object businessObject, BusinessRuleArgs e)
	{
		ISAPIAccount iSAPIAccount = (ISAPIAccount)businessObject;
		if (iSAPIAccount.Level == LEVEL_SYSTEM_ACCOUNT && iSAPIAccount.ParentAccountId.HasValue)
		{
			e.Result.Code = ValidationCodes.MSG_SYSTEM_ACCOUNT_CANNOT_HAVE_PARENT;
			return false;
		}
		return true;
	}

	/// <summary>
	/// Under alphanumeric identifiers, every account below level 1 needs a parent. The parent must
	/// exist, have the same AccountType and be a header, and the checks run in that order.
	/// </summary>
	public static bool ValidateAlphaNumericAccountParent(object businessObject, BusinessRuleArgs e)
	{
		if (!e.Context.Preferences.UseAlphaAccountIdentifier)
		{
			return true;
		}
		ISAPIAccount iSAPIAccount = (ISAPIAccount)businessObject;
		if (iSAPIAccount.Level == LEVEL_SYSTEM_ACCOUNT)
		{
			return true;
		}
		ISAPIAccountService sAPIAccountService = (ISAPIAccountService)e.CompanyFile.Application.CreateService<IAccountService>(e.CompanyFile);
		if (!iSAPIAccount.ParentAccountId.HasValue)
		{
			e.Result.Code = ValidationCodes.MSG_ACCOUNT_PARENT_MUST_BE_SET;
			return false;
		}
		// A parent Id that resolves to no stored account gets the same code as a missing parent.
		ISAPIAccount parentAccount = (ISAPIAccount)((IBusinessObjectService<IAccount>)sAPIAccountService).GetItemById(iSAPIAccount.ParentAccountId.Value);
		if (parentAccount == null)
		{
			e.Result.Code = ValidationCodes.MSG_ACCOUNT_PARENT_MUST_BE_SET;
			return false;
		}
		if (((IAccount)iSAPIAccount).AccountType != ((IAccount)parentAccount).AccountType)
		{
			e.Result.Code = ValidationCodes.MSG_ACCOUNT_PARENT_MUST_BE_SAME_TYPE;
			return false;
		}
		if (!((IAccount)parentAccount).IsHeader)
		{
			e.Result.Code = ValidationCodes.MSG_ACCOUNT_PARENT_MUST_BE_HEADER;
			return false;
		}
		return true;
	}
}
