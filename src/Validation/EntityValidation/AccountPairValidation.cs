/*
 * Static business-rule predicates that check a pair of accounts, read from an IAccountPair by its
 * primary and secondary ids, before the pair is accepted for reclassification. Each rule takes
 * (businessObject, args) and returns bool. It loads the accounts it needs through the two private
 * getters, which fetch by id from args.Context within args.DataSession. On failure it writes a
 * ValidationCodes value into args.Result.Code and returns false. When a lookup yields null the
 * rule returns true, the rules do not depend on one another's order, and the only shared state is
 * the read-only subtype-to-category map built once by the static constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.BankFeeds;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.BankFeeds;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    public static class AccountPairValidation
    {
        /// <summary>
        /// Describes how <see cref="SubAccountType"/> objects can be paired together.
        /// Any account type can be paired with the same account type.  Account types can be
        /// paired with other account types explicitly in the <see cref="CompatibleTypes"/> dictionary.
        /// </summary>
        enum CompatibleAccountTypes
        {
            /// <summary>
            /// Unknown is pinned to -1 so the members after it count up from 0. Assets is therefore
            /// 0, which is the value TryGetValue leaves in its out argument when a subtype is
            /// missing from the map.
            /// </summary>
            Unknown = -1,
            Assets,
            Bank,
            Liability,
            CreditCard,
            Equity,
            Income,
            Expense,
            CostOfSales
        }

        /// <summary>
        /// Fills the map once, before the class is first used. Several subtypes fold into one
        /// category: OtherAssets, FixedAssets and BankAccounts all become Assets, while Bank stays
        /// its own category and so does not match BankAccounts.
        /// </summary>
        static AccountPairValidation()
        {
            CompatibleTypes = new Dictionary<SubAccountType, CompatibleAccountTypes>();
            CompatibleTypes[SubAccountType.Unknown] = CompatibleAccountTypes.Unknown;
            CompatibleTypes[SubAccountType.Assets] = CompatibleAccountTypes.Assets;
            CompatibleTypes[SubAccountType.OtherAssets] = CompatibleAccountTypes.Assets;
            CompatibleTypes[SubAccountType.FixedAssets] = CompatibleAccountTypes.Assets;
            CompatibleTypes[SubAccountType.BankAccounts] = CompatibleAccountTypes.Assets;
            CompatibleTypes[SubAccountType.Bank] = CompatibleAccountTypes.Bank;
            CompatibleTypes[SubAccountType.Liabilities] = CompatibleAccountTypes.Liability;
            CompatibleTypes[SubAccountType.CurrentLiabilities] = CompatibleAccountTypes.Liability;
            CompatibleTypes[SubAccountType.TermLiabilities] = CompatibleAccountTypes.Liability;
            CompatibleTypes[SubAccountType.OtherLiabilities] = CompatibleAccountTypes.Liability;
            CompatibleTypes[SubAccountType.CreditCard] = CompatibleAccountTypes.CreditCard;
            CompatibleTypes[SubAccountType.Equity] = CompatibleAccountTypes.Equity;
            CompatibleTypes[SubAccountType.Income] = CompatibleAccountTypes.Income;
            CompatibleTypes[SubAccountType.Discount] = CompatibleAccountTypes.Income;
            CompatibleTypes[SubAccountType.Expense] = CompatibleAccountTypes.Expense;
            CompatibleTypes[SubAccountType.OtherExpense] = CompatibleAccountTypes.Expense;
            CompatibleTypes[SubAccountType.CostOfSales] = CompatibleAccountTypes.CostOfSales;
        }

        /// <summary>
        /// Written only by the static constructor and read only by TypesAreCompatible.
        /// </summary>
        private static readonly Dictionary<SubAccountType, CompatibleAccountTypes> CompatibleTypes;

        /// <summary>
        /// The cast expects businessObject to be an IAccountPair. Every rule that needs both
        /// accounts calls this and GetSecondaryAccount afresh, so each rule performs its own
        /// lookups.
        /// </summary>
        private static IAccount GetPrimaryAccount(object businessObject, BusinessRuleArgs args)
        {
            var accountPair = businessObject as IAccountPair;
            return args.Context.GetObjectById<ISAPIAccountService, IAccount>(args.DataSession,
                                                                             accountPair.PrimaryAccountId);
        }

        private static IAccount GetSecondaryAccount(object businessObject, BusinessRuleArgs args)
        {
            var accountPair = businessObject as IAccountPair;
            return args.Context.GetObjectById<ISAPIAccountService, IAccount>(args.DataSession,
                                                                             accountPair.SecondaryAccountId);
        }

        /// <summary>
        /// Unlike the other rules, this one does not go through the pair getters; it checks
        /// whichever id property the rule is attached to.
        /// </summary>
        public static bool NotHeaderAccount(object businessObject, BusinessRuleArgs args)
        {
            // The property name comes from args.Rule.PropertyName, so one predicate can serve
            // either side of the pair. The property value must box an int for this unboxing cast.
            var accountId = (int)ValidationFramework.Utilities.GetPropertyValue(businessObject, args.Rule.PropertyName);
            var account = args.Context.GetObjectById<ISAPIAccountService, IAccount>(args.DataSession, accountId);

            // A null account passes; only an account that exists and is a header fails.
            if (account != null && account.IsHeader)
            {
                args.Result.Code = ValidationCodes.InvalidAccountPairedForReclassificationHeaderError;
                return false;
            }

            return true;
        }

        public static bool TypesAreCompatible(object businessObject, BusinessRuleArgs args)
        {
            var account1 = GetPrimaryAccount(businessObject, args);
            var account2 = GetSecondaryAccount(businessObject, args);

            if (account1 != null && account2 != null)
            {
                CompatibleAccountTypes account1Type;
                CompatibleAccountTypes account2Type;
                // Compares categories, not raw subtypes, and a subtype absent from the map reads
                // as Assets. Example: Expense against OtherExpense gives Expense both times and
                // passes, Income against Discount passes, and CreditCard against Liabilities gives
                // CreditCard versus Liability and fails.
                CompatibleTypes.TryGetValue(account1.SubType, out account1Type);
                CompatibleTypes.TryGetValue(account2.SubType, out account2Type);
                if (account1Type != account2Type)
                {
                    args.Result.Code = ValidationCodes.ReclassificationOfDifferentAccountTypes;
                    return false;
                }
            }
            return true;
        }

        public static bool SecondaryAccountNotLinked(object businessObject, BusinessRuleArgs args)
        {
            var account2 = GetSecondaryAccount(businessObject, args);

            if (account2 != null)
            {
                // Fails when the secondary account's id appears among the context's default
                // accounts; the primary account is not checked by this rule.
                if (args.Context.DefaultAccounts.Any(a => a.AccountId == account2.Id))
                {
                    args.Result.Code = ValidationCodes.ReclassificationCannotContainLinkedAccounts;
                    return false;
                }
            }

            return true;
        }

        public static bool AccountsMustBothBeLocalCurrency(object businessObject, BusinessRuleArgs args)
        {
            var account1 = GetPrimaryAccount(businessObject, args);
            var account2 = GetSecondaryAccount(businessObject, args);

            if (account1 != null && account2 != null)
            {
                // Passes only when neither account has a ForeignCurrencyId; a non-null id on
                // either side fails the pair.
                if (account1.ForeignCurrencyId == null && account2.ForeignCurrencyId == null)
                {
                    return true;
                }

                args.Result.Code = ValidationCodes.InvalidAccountPairedForReclassificationNonLocalCurrency;
                return false;
            }

            return true;
        }

        public static bool AccountNotCombinedWithItself(object businessObject, BusinessRuleArgs args)
        {
            var account1 = GetPrimaryAccount(businessObject, args);
            var account2 = GetSecondaryAccount(businessObject, args);

            if (account1 != null && account2 != null)
            {
                // Compares the loaded accounts' ids, so this check only applies when both lookups
                // return an account.
                if (account1.Id == account2.Id)
                {
                    args.Result.Code = ValidationCodes.InvalidAccountPairedForReclassificationSameAccount;
                    return false;
                }
            }

            return true;
        }

        public static bool PrimaryAccountNotInactive(object businessObject, BusinessRuleArgs args)
        {
            var account1 = GetPrimaryAccount(businessObject, args);

            if (account1 != null)
            {
                // A primary with IsVisible false fails; the secondary's visibility is not checked
                // here.
                if (!account1.IsVisible)
                {
                    args.Result.Code = ValidationCodes.InvalidAccountPairedForReclassificationInvalidPrimaryAccount;
                    return false;
                }
            }

            return true;
        }

        public static bool ClassificationStatementCashFlowDiffers(object businessObject, BusinessRuleArgs args)
        {
            var account1 = GetPrimaryAccount(businessObject, args);
            var account2 = GetSecondaryAccount(businessObject, args);

            if (account1 != null && account2 != null)
            {
                // Requires equal ClassificationForStatementOfCashFlow values; the method name
                // describes the failing case, not the passing one.
                if (account1.ClassificationForStatementOfCashFlow !=
                    account2.ClassificationForStatementOfCashFlow)
                {
                    args.Result.Code = ValidationCodes.InvalidAccountPairedForReclassificationDiffStatementCashFlow;
                    return false;
                }
            }

            return true;
        }

        public static bool AccountantLinkCodeAttached(object businessObject, BusinessRuleArgs args)
        {
            var account2 = GetSecondaryAccount(businessObject, args);

            if (account2 != null)
            {
                // Any non-empty AccountantLinkCode on the secondary fails, while null and empty
                // strings pass.
                if (!String.IsNullOrEmpty(account2.AccountantLinkCode))
                {
                    args.Result.Code = ValidationCodes.InvalidAccountPairedForReclassificationHasAccLinkCode;
                    return false;
                }
            }

            return true;
        }

        public static bool ContainsBankingInformation(object businessObject, BusinessRuleArgs args)
        {
            var account2 = GetSecondaryAccount(businessObject, args);

            if (account2 != null)
            {
                // BankingDetails only counts for the Bank and CreditCard subtypes, so an account
                // of subtype BankAccounts with details still passes.
                if (account2.SubType == SubAccountType.Bank ||
                    account2.SubType == SubAccountType.CreditCard)
                {
                    if (account2.BankingDetails != null)
                    {
                        args.Result.Code = ValidationCodes.InvalidAccountPairedForReclassificationHasBankInfo;
                        return false;
                    }
                }
            }

            return true;
        }

        public static bool DefaultTaxCodeDiffers(object businessObject, BusinessRuleArgs args)
        {
            var account1 = GetPrimaryAccount(businessObject, args);
            var account2 = GetSecondaryAccount(businessObject, args);

            if (account1 != null && account2 != null)
            {
                // Any difference in TaxCodeId fails, so the two accounts must carry the same
                // default tax code value.
                if (account1.TaxCodeId != account2.TaxCodeId)
                {
                    args.Result.Code = ValidationCodes.InvalidAccountPairedForReclassificationHasTaxCodes;
                    return false;
                }
            }

            return true;
        }

        public static bool PrimaryCannotContainBankFeedInformation(object businessObject, BusinessRuleArgs args)
        {
            var account1 = GetPrimaryAccount(businessObject, args);

            if (account1 != null)
            {
                // Creates a bank-feed account service for the company file on each call and
                // queries feeds for the primary id alone; any returned feed fails the rule.
                if (args.CompanyFile.Application.CreateService<IBankFeedAccountService>(args.CompanyFile)
                    .GetBankFeedAccountsByAccountIds(new[] { account1.Id }).Any())
                {
                    args.Result.Code = ValidationCodes.InvalidAccountPairedForReclassificationHasBankFeeds;
                    return false;
                }
            }

            return true;
        }

        public static bool SecondaryCannotContainBankFeedInformation(object businessObject, BusinessRuleArgs args)
        {
            var account2 = GetSecondaryAccount(businessObject, args);

            if (account2 != null)
            {
                // Same query as the primary rule, applied to the secondary account and reporting
                // the same failure code.
                if (args.CompanyFile.Application.CreateService<IBankFeedAccountService>(args.CompanyFile)
                    .GetBankFeedAccountsByAccountIds(new[] { account2.Id }).Any())
                {
                    args.Result.Code = ValidationCodes.InvalidAccountPairedForReclassificationHasBankFeeds;
                    return false;
                }
            }

            return true;
        }
    }
}
