/*
 * Static business-rule predicates for finance lines, each taking the object under validation and a
 * BusinessRuleArgs and returning true to pass; on failure they set args.Result.Code before
 * returning false. The rules check the line's account (exists, required when an amount is
 * non-zero, not a header, postable, not the receivable or payable default, of an income or
 * purchase-expense type), its job, the linked tax accounts of a sale quote line's tax code, and
 * freight accounts. Lookups go through args.Context and args.DataSession. Two rules memoize a
 * per-account answer in the context cache under keys built from the static prefixes. The
 * freight-line wrappers all end in one helper that compares the line's account with a default
 * freight account.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.BusinessLayer.API;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.Services.API;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Utilities.Context;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    public static class FinanceLineValidation
    {

        /// <summary>
        /// Prefix for cached "is Income or OtherIncome" answers; the key is prefix + "_" + account
        /// id, so account 42 maps to "IncomeOrOtherIncome_$$__42" and each account gets its own
        /// entry.
        /// </summary>
        private static string INCOME_ACCOUNT_CACHE_KEY = "IncomeOrOtherIncome_$$_";
        /// <summary>
        /// Prefix for cached header-account answers, built the same way; keeping it different from
        /// the income prefix matters because this entry holds a bool? while the income entry holds
        /// a bool, and each reader casts to its own type.
        /// </summary>
        private static string HEADER_ACCOUNT_CACHE_KEY = "HeaderAccount_$$_";

        /// <summary>
        /// Passes when the line names an account that exists, or names no account and carries no
        /// money; a null line passes as well.
        /// </summary>
        public static bool ValidationLineAccountIdExists( object businessObject, BusinessRuleArgs args )
        {
            // A direct cast, so an object that is not an IFinanceLine throws InvalidCastException,
            // while null falls through to the pass result.
            var financeLine = (IFinanceLine)businessObject;
           
            if ( financeLine != null )
            {
                if ( financeLine.AccountId.HasValue )
                {
                    // ItemExists only answers whether the account is there; postability and header
                    // status are left to the rules below.
                    var account = args.Context.ItemExists<ISAPIAccountService, IAccount>( args.DataSession, financeLine.AccountId.Value );

                    if ( account == false )
                    {
                        args.Result.Code = ValidationCodes.LineAccountIdDoesNotExist;
                        return( false );
                    }
                }
                else
                {
                    // With no account, any non-zero amount fails. Example: Amount 0 and
                    // AmountForeign null gives 0 and 0 and passes; Amount 10 gives
                    // LineAccountIdRequired.
                    if ( financeLine.Amount.Value != 0.0M || financeLine.AmountForeign.GetValueOrDefault() != 0M )
                    {
                        args.Result.Code = ValidationCodes.LineAccountIdRequired;
                        return( false );
                    }
                }
             }

            return( true );
        }

        /// <summary>
        /// Fails when the line's account is a header account; the service answer is cached per
        /// account id, so many lines on the same account cost one service call.
        /// </summary>
        public static bool ValidationLineAccountNotHeader( object businessObject, BusinessRuleArgs args )
        {
            var financeLine = (IFinanceLine)businessObject;

            if ( financeLine == null)
                return ( true );

            if ( financeLine.AccountId.HasValue )
            {
                bool? isHeaderAccount = null;

                string cacheKey = string.Concat( HEADER_ACCOUNT_CACHE_KEY, "_", financeLine.AccountId.Value );

                object cachedData;

                // On a cache miss the service is asked and its bool? answer stored; on a hit the
                // stored value is cast back to bool?, so both branches must keep the same type
                // under this key.
                if ( args.Context.TryGetFromCache( cacheKey, out cachedData ) == false )
                {
                    //business rule: Cannot use a Header Account
                    isHeaderAccount =  args.Context.GetService<ISAPIAccountService>().IsHeaderAccount( args.DataSession, financeLine.AccountId.Value );
                    args.Context.SaveInCache( cacheKey, isHeaderAccount );
                }
                else
                {
                    isHeaderAccount = (bool?)cachedData;
                }

                // Comparing with true treats a null answer as "not a header", so such a line
                // passes.
                if ( isHeaderAccount == true )
                {
                    args.Result.Code = ValidationCodes.LineAccountIdIsHeaderAccount;
                    return ( false );
                }
            }

            return ( true );
        }

        /// <summary>
        /// An account id that loads no account passes here; only a loaded account with IsPostable
        /// false fails, and a missing account is left to ValidationLineAccountIdExists.
        /// </summary>
        public static bool ValidationLineAccountPostable( object businessObject, BusinessRuleArgs args )
        {
            var financeLine = (IFinanceLine)businessObject;

            if ( financeLine == null )
                return ( true );

            if ( financeLine.AccountId.HasValue )
            {
                // Business Rule: Account must be postable.
                IAccount account = args.Context.GetObjectById<ISAPIAccountService, IAccount>( args.DataSession, financeLine.AccountId.Value );
                if ( account != null && account.IsPostable == false )
                {
                    args.Result.Code = ValidationCodes.LineAccountIdNotPostableAccount;
                    return ( false );
                }
            }

            return ( true );
        }

        /// <summary>
        /// Runs only when AccountId.IsNew() is false. It fails when the account equals the default
        /// Receivable or Payable account from args.Context.DefaultAccounts. Receivable is checked
        /// first, so an account set as both reports the receivable code.
        /// </summary>
        public static bool ValidationLineReceivePayableLinkAccountUsed( object businessObject, BusinessRuleArgs args )
        {
            var line = (IFinanceLine)businessObject;

            if ( !line.AccountId.IsNew() )
            {
                var accounts = args.Context.DefaultAccounts;

                // SingleOrDefault gives null when no Receivable setting exists, which skips the
                // check; more than one setting of the type throws InvalidOperationException.
                IDefaultAccountSetting receivableAccountSetting = accounts.SingleOrDefault( a => a.SettingType == DefaultAccountSettingType.Receivable );

                // A setting whose AccountId is null is skipped, so an unset default never matches
                // a line.
                if ( receivableAccountSetting != null &&
                     receivableAccountSetting.AccountId != null &&
                     receivableAccountSetting.AccountId == line.AccountId )
                {
                    args.Result.Code = ValidationCodes.LineAccountIdIsReceivableAccount;
                    return ( false );
                }

                IDefaultAccountSetting payableAccountSetting = accounts.SingleOrDefault( a => a.SettingType == DefaultAccountSettingType.Payable );

                if ( payableAccountSetting != null &&
                     payableAccountSetting.AccountId != null &&
                     payableAccountSetting.AccountId == line.AccountId )
                {
                    args.Result.Code = ValidationCodes.LineAccountIdIsPayableAccount;
                    return ( false );
                }
            }

            return ( true );
        }

        /// <summary>
        /// Uses "as", so objects that are not finance lines pass, as do lines with no job. A job id
        /// that loads nothing also passes here; that case is left to ValidationLineJobIdExists.
        /// </summary>
        public static bool ValidationLineJobNotHeader( object businessObject, BusinessRuleArgs args )
        {
            var financeLine = businessObject as IFinanceLine;

            if ( financeLine == null || financeLine.JobId.HasValue == false )
                return ( true );

            var job = args.Context.GetObjectById<ISAPIJobService, IJob>( args.DataSession, financeLine.JobId.Value );

            if ( job != null && job.IsHeader )
            {
                args.Result.Code = ValidationCodes.LineJobIdIsHeaderJob;
                return ( false );
            }

            return ( true );
        }

        /// <summary>
        /// Enforced only when the WarnTransactionNoJobAssigned preference is on; a JobId that is
        /// null or 0 then fails unless the object's type is in the exempt list.
        /// </summary>
        public static bool ValidationLineJobRequired( object businessObject, BusinessRuleArgs args )
        {
            var financeLine = businessObject as IFinanceLine;
			// Matches exact runtime types with GetType() == typeof, so a subclass of a listed type
			// is not exempt.
			var isTemplate = businessObject.GetType() == typeof ( CashReceiptEventLineTemplate ) ||
								businessObject.GetType() == typeof ( CashReceiptEventFinanceChargeLineTemplate ) ||
								businessObject.GetType() == typeof ( CashPaymentEventLineTemplate ) ||
								businessObject.GetType() == typeof ( CashPaymentEventFinanceChargeLineTemplate ) ||
								businessObject.GetType() == typeof ( GeneralAccountingEventLineTemplate ) ||
                                businessObject.GetType() == typeof ( PurchaseQuoteLine ) ||
                                businessObject.GetType() == typeof ( SaleQuoteLine ) ||                               
                                businessObject.GetType() == typeof ( PurchaseQuoteFreightLine ) ||
                                businessObject.GetType() == typeof ( PurchaseEventFreightLine ) ||
                                businessObject.GetType() == typeof ( SaleQuoteFreightLine );

            if (args.Context.Preferences.WarnTransactionNoJobAssigned &&  financeLine != null )
            {
                // GetValueOrDefault(0) folds null into 0. Example: JobId null gives 0, which fails
                // with LineJobIdRequired; JobId 7 passes.
                if ( financeLine.JobId.GetValueOrDefault(0) == 0 && isTemplate == false )
                {
                    args.Result.Code = ValidationCodes.LineJobIdRequired;
                    return false;
                }
            }

            return ( true );
        }

        /// <summary>
        /// Fails only when a JobId is set and no job loads for it; a line with no job passes.
        /// </summary>
        public static bool ValidationLineJobIdExists( object businessObject, BusinessRuleArgs args )
        {
            var financeLine = ( IFinanceLine ) businessObject;

            if ( financeLine.JobId.HasValue )
            {
                var job = args.Context.GetObjectById<ISAPIJobService, IJob>( args.DataSession, financeLine.JobId.Value );

                if ( job == null )
                {
                    args.Result.Code = ValidationCodes.LineJobIdDoesNotExist;
                    return ( false );
                }
            }

            return ( true );
        }

        /// <summary>
        /// Fails with the rule's own ValidationCode unless the line's account is of type Income or
        /// OtherIncome; a line with no account passes. The answer is cached per account id.
        /// </summary>
        public static bool ValidationIncomeOrOtherIncomeAccount( object businessObject, BusinessRuleArgs args )
        {
            var financeLine = ( IFinanceLine ) businessObject;

            if (financeLine.AccountId != null)
            {
                // The nullable AccountId is concatenated directly; it has a value here, so the key
                // ends in its number.
                string cacheKey = string.Concat( INCOME_ACCOUNT_CACHE_KEY, "_", financeLine.AccountId );
                bool isIncomeAccount = false;

                object cachedData;
                if ( args.Context.TryGetFromCache( cacheKey, out cachedData ) == false )
                {
                    //call the repository to find objects (within the session) which have been modified
                    var ds = ( IUnitOfWork ) args.DataSession;

                    // Goes through the account repository with the data session as an IUnitOfWork.
                    // IsAccountType gets both accepted types in one call, and a true result means
                    // the account is either one. Each cast here must match the runtime types, or
                    // it throws InvalidCastException.
                    isIncomeAccount =
                        ( ( IAccountRepository )
                          ( ( ISAPICompanyFile ) args.CompanyFile ).RepositoryFactory.GetRepository<ISAPIAccount>() )
                            .IsAccountType( ds, financeLine.AccountId.Value, new[] { AccountType.Income, AccountType.OtherIncome } );
                    args.Context.SaveInCache( cacheKey, isIncomeAccount );
                }
                else
                {
                    // The cache holds a boxed bool under this prefix, so the unboxing cast to bool
                    // matches what was saved above.
                    isIncomeAccount = (bool) cachedData;
                }

                if ( isIncomeAccount == false )
                {
                    args.Result.Code = args.Rule.ValidationCode;
                    return false;
                }
            }

            return ( true );
        }

        /// <summary>
        /// Checks the tax code on a sale quote financial line: no tax transaction passes, and an
        /// unknown code fails with LineTaxCodeIdNotExist. A GST code fails if any of its child
        /// codes lacks linked accounts; any other code is checked itself.
        /// </summary>
        public static bool ValidationLinkedAccountForTax( object businessObject, BusinessRuleArgs args )
        {
            var taxTransaction = ( ( ISaleQuoteFinancialLine ) businessObject ).TaxTransaction;

            if ( taxTransaction == null )
            {
                return true;
            }

            var companyFile = args.CompanyFile;
            var taxCodeService = ( ISAPITaxCodeService )companyFile.Application.CreateService<ITaxCodeService>( companyFile );
            var ds = args.DataSession;

            Func<int, ITaxCode> getTaxCode =
                ( taxCodeId ) => { return args.Context.GetObjectById<ISAPITaxCodeService, ITaxCode>( args.DataSession, taxCodeId ); };

            // A code lacks linked accounts when it has no collected accounts, or when it is
            // neither PaidAndCollected nor Paid and has no paid accounts. Example: a Collected
            // code with collected accounts but no paid accounts counts as missing; a Paid code
            // with collected accounts passes.
            Func<ITaxCode, bool> checkGstTaxCodeMissningLinkedAccountForTax = tc =>
                taxCodeService.GetTaxCodeCollectedAccountsByTaxCodeId( ds, tc.Id ).Any() == false ||
                ( ( tc.CodeType != TaxCodeType.PaidAndCollected &&
                    tc.CodeType != TaxCodeType.Paid ) &&
                  taxCodeService.GetTaxCodePaidAccountsByTaxCodeId( ds, tc.Id ).Any() == false );

            var taxCode = getTaxCode( taxTransaction.TaxCodeId );

            if ( taxCode == null )
            {
                args.Result.Code = ValidationCodes.LineTaxCodeIdNotExist;
                return false;
            }

            // For GST each child id is loaded through getTaxCode, and Any stops at the first child
            // found lacking accounts.
            var doesTaxTransactionHasLinkedMissningAccountsForTax = taxCode.CodeType == TaxCodeType.GST
                ? taxCode.Children.Select( getTaxCode ).Any( checkGstTaxCodeMissningLinkedAccountForTax )
                : checkGstTaxCodeMissningLinkedAccountForTax( taxCode );

            if ( doesTaxTransactionHasLinkedMissningAccountsForTax )
            {
                args.Result.Code = args.Rule.ValidationCode;
            }

            // The result code is set only when the check fails, and the return value is the
            // negation of that finding.
            return !doesTaxTransactionHasLinkedMissningAccountsForTax;
        }

        /// <summary>
        /// Wrapper for sale invoice freight lines: a wrong object type throws
        /// HuxleyApplicationException, a line whose IsNew is false passes, and a new line must use
        /// the default Freight account.
        /// </summary>
        public static bool ValidationSaleInvoiceFreightLineLinkedAccount( object businessObject, BusinessRuleArgs args )
        {
            var freightLine = businessObject as ISaleEventFreightLine;

            if ( freightLine == null )
            {
                throw new HuxleyApplicationException( ExceptionCodes.ValidationFailedInvalidBusinessObjectInstance );
            }

            // Short-circuit: for an existing line the account comparison and its result code are
            // never reached.
            return freightLine.IsNew == false || ValidationSaleFreightLinkAccount( freightLine.AccountId, args );
        }

        /// <summary>
        /// Same pattern as the freight-line wrapper above, applied to sale invoice freight line
        /// templates.
        /// </summary>
        public static bool ValidationSaleInvoiceFreightLineTemplateLinkAccount( object businessObject, BusinessRuleArgs args )
        {
            var freightLineTemplate = businessObject as ISaleEventFreightLineTemplate;

            if ( freightLineTemplate == null )
            {
                throw new HuxleyApplicationException( ExceptionCodes.ValidationFailedInvalidBusinessObjectInstance );
            }

            return freightLineTemplate.IsNew == false || ValidationSaleFreightLinkAccount( freightLineTemplate.AccountId, args );
        }

        /// <summary>
        /// Sale order freight lines; like the other sale wrappers, new lines are compared with the
        /// Freight default.
        /// </summary>
        public static bool ValidationSaleOrderFreightLineLinkedAccount( object businessObject, BusinessRuleArgs args )
        {
            var freightLine = businessObject as ISaleOrderFreightLine;

            if ( freightLine == null )
            {
                throw new HuxleyApplicationException( ExceptionCodes.ValidationFailedInvalidBusinessObjectInstance );
            }

            return freightLine.IsNew == false || ValidationSaleFreightLinkAccount( freightLine.AccountId, args );
        }

        public static bool ValidationSaleOrderFreightLineTemplateLinkAccount( object businessObject, BusinessRuleArgs args )
        {
            var freightLineTemplate = businessObject as ISaleOrderFreightLineTemplate;

            if ( freightLineTemplate == null )
            {
                throw new HuxleyApplicationException( ExceptionCodes.ValidationFailedInvalidBusinessObjectInstance );
            }

            return freightLineTemplate.IsNew == false || ValidationSaleFreightLinkAccount( freightLineTemplate.AccountId, args );
        }

        /// <summary>
        /// Sale quote freight lines; only a new line is compared with the Freight default.
        /// </summary>
        public static bool ValidationSaleQuoteFreightLineLinkedAccount( object businessObject, BusinessRuleArgs args )
        {
            var freightLine = businessObject as ISaleQuoteFreightLine;

            if ( freightLine == null )
            {
                throw new HuxleyApplicationException( ExceptionCodes.ValidationFailedInvalidBusinessObjectInstance );
            }

            return freightLine.IsNew == false || ValidationSaleFreightLinkAccount( freightLine.AccountId, args );
        }

        public static bool ValidationSaleQuoteFreightLineTemplateLinkAccount( object businessObject, BusinessRuleArgs args )
        {
            var freightLineTemplate = businessObject as ISaleQuoteFreightLineTemplate;

            if ( freightLineTemplate == null )
            {
                throw new HuxleyApplicationException( ExceptionCodes.ValidationFailedInvalidBusinessObjectInstance );
            }

            return freightLineTemplate.IsNew == false || ValidationSaleFreightLinkAccount( freightLineTemplate.AccountId, args );
        }

        /// <summary>
        /// The purchase wrappers follow the same pattern but compare with the PurchaseFreight
        /// default through ValidationPurchaseFreightLinkAccount.
        /// </summary>
        public static bool ValidationPurchaseBillFreightLineLinkedAccount( object businessObject, BusinessRuleArgs args )
        {
            var freightLine = businessObject as IPurchaseEventFreightLine;

            if ( freightLine == null )
            {
                throw new HuxleyApplicationException( ExceptionCodes.ValidationFailedInvalidBusinessObjectInstance );
            }

            return freightLine.IsNew == false || ValidationPurchaseFreightLinkAccount( freightLine.AccountId, args );
        }

        public static bool ValidationPurchaseBillFreightLineTemplateLinkAccount( object businessObject, BusinessRuleArgs args )
        {
            var freightLineTemplate = businessObject as IPurchaseEventFreightLineTemplate;

            if ( freightLineTemplate == null )
            {
                throw new HuxleyApplicationException( ExceptionCodes.ValidationFailedInvalidBusinessObjectInstance );
            }

            return freightLineTemplate.IsNew == false || ValidationPurchaseFreightLinkAccount( freightLineTemplate.AccountId, args );
        }

        public static bool ValidationPurchaseOrderFreightLineLinkedAccount( object businessObject, BusinessRuleArgs args )
        {
            var freightLine = businessObject as IPurchaseOrderFreightLine;

            if ( freightLine == null )
            {
                throw new HuxleyApplicationException( ExceptionCodes.ValidationFailedInvalidBusinessObjectInstance );
            }

            return freightLine.IsNew == false || ValidationPurchaseFreightLinkAccount( freightLine.AccountId, args );
        }

        public static bool ValidationPurchaseOrderFreightLineTemplateLinkAccount( object businessObject, BusinessRuleArgs args )
        {
            var freightLineTemplate = businessObject as IPurchaseOrderFreightLineTemplate;

            if ( freightLineTemplate == null )
            {
                throw new HuxleyApplicationException( ExceptionCodes.ValidationFailedInvalidBusinessObjectInstance );
            }

            return freightLineTemplate.IsNew == false || ValidationPurchaseFreightLinkAccount( freightLineTemplate.AccountId, args );
        }

        /// <summary>
        /// Purchase quote freight lines; a new line must use the PurchaseFreight default account.
        /// </summary>
        public static bool ValidationPurchaseQuoteFreightLineLinkedAccount( object businessObject, BusinessRuleArgs args )
        {
            var freightLine = businessObject as IPurchaseQuoteFreightLine;

            if ( freightLine == null )
            {
                throw new HuxleyApplicationException( ExceptionCodes.ValidationFailedInvalidBusinessObjectInstance );
            }

            return freightLine.IsNew == false || ValidationPurchaseFreightLinkAccount( freightLine.AccountId, args );
        }

        public static bool ValidationPurchaseQuoteFreightLineTemplateLinkAccount( object businessObject, BusinessRuleArgs args )
        {
            var freightLineTemplate = businessObject as IPurchaseQuoteFreightLineTemplate;

            if ( freightLineTemplate == null )
            {
                throw new HuxleyApplicationException( ExceptionCodes.ValidationFailedInvalidBusinessObjectInstance );
            }

            return freightLineTemplate.IsNew == false || ValidationPurchaseFreightLinkAccount( freightLineTemplate.AccountId, args );
        }

        /// <summary>
        /// Looks up the single Freight default setting; more than one Freight setting makes
        /// SingleOrDefault throw.
        /// </summary>
        public static bool ValidationSaleFreightLinkAccount( int? accountId, BusinessRuleArgs args )
        {
            var defaultFreightAcct = args.Context.DefaultAccounts.SingleOrDefault( a => a.SettingType == DefaultAccountSettingType.Freight );

            return ValidateFreightLineForLinkedAccount( accountId, defaultFreightAcct, args );
        }

        /// <summary>
        /// Same lookup with the PurchaseFreight setting type.
        /// </summary>
        public static bool ValidationPurchaseFreightLinkAccount( int? accountId, BusinessRuleArgs args )
        {
            var defaultFreightAcct = args.Context.DefaultAccounts.SingleOrDefault( a => a.SettingType == DefaultAccountSettingType.PurchaseFreight );

            return ValidateFreightLineForLinkedAccount( accountId, defaultFreightAcct, args );
        }

        /// <summary>
        /// Passes only when the line's account equals the setting's AccountId. Lifted int? equality
        /// makes two nulls equal, so a line with no account passes when the default has no account.
        /// The setting itself is dereferenced, so it must be non-null.
        /// </summary>
        private static bool ValidateFreightLineForLinkedAccount( int? accountId, IDefaultAccountSetting defaultFreightAcct, BusinessRuleArgs args )
        {
            if ( accountId != defaultFreightAcct.AccountId )
            {
                args.Result.Code = args.Rule.ValidationCode;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Item lines pass outright. For other lines with an account, the account must load and be
        /// Cost, OtherExpense or Expense; an id that loads nothing fails. A line with no account
        /// passes.
        /// </summary>
        public static bool ValidationNonItemLinePurchaseAccountTypeWarning( object businessObject, BusinessRuleArgs args )
        {
            var financeLine = ( IFinanceLine ) businessObject;

            if ( businessObject is IItemLine )
            {
                return true;
            }

            if ( financeLine.AccountId != null )
            {
                var account = args.Context.GetObjectById<IIntAccountService, IAccount>( args.DataSession, financeLine.AccountId.Value );

                if ( account != null && ValidNonItemLinePurchaseAccountType( account.AccountType ) )
                {
                    return true;
                }

                args.Result.Code = args.Rule.ValidationCode;
                return false;                
                
            }

            return ( true );
        }

        /// <summary>
        /// Allowed account types for non-item purchase lines; every other type falls to the default
        /// branch and returns false.
        /// </summary>
        private static bool ValidNonItemLinePurchaseAccountType( AccountType accountType )
        {
            switch ( accountType )
            {
                case AccountType.Cost:
                case AccountType.OtherExpense:
                case AccountType.Expense:
                    return true;
                default:
                    return false;
            }
        }

    }
}
