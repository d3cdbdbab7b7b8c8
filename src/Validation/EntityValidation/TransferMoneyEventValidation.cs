/*
 * Business rule callbacks for a transfer-money event. Each takes the object under validation and a
 * rule-args bag, and returns true when the rule passes. On failure it sets a validation code on
 * args.Result and returns false. The to-account and from-account checks form matching groups: an
 * existence rule that also rejects a null id, then header, postable and bank-or-credit-card rules.
 * The later rules look the account up through the context and pass when the id is null or no
 * account is found. A missing id or account is therefore reported only by the existence rule.
 */
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.API.Events;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    public static class TransferMoneyEventValidation
    {
        /// <summary>
        /// Compares exactly against 0.0M, so only an amount of zero fails; a negative amount passes
        /// this rule.
        /// </summary>
        public static bool ValidationAmountNotZero( object businessObject, BusinessRuleArgs args )
        {
            var transferMoney = (ISAPITransferMoneyEvent)businessObject;
            if ( transferMoney.Amount == 0.0M )
            {
                args.Result.Code = ValidationCodes.ENTITY_TransferMoney_Amount_NotZero;
                return false;
            }

            return true;
        }

        private static IAccountRepository AccountRepository( ISAPICompanyFile companyFile )
        {
            return companyFile.RepositoryFactory.GetRepository<ISAPIAccount>() as IAccountRepository;
        }

        /// <summary>
        /// Gives the generic not-null code when ToAccountId has no value, and the
        /// account-does-not-exist code when the lookup through the context returns null.
        /// </summary>
        public static bool ValidationToAccountIdExists( object businessObject, BusinessRuleArgs args )
        {
            ISAPICompanyFile companyFile = args.CompanyFile;

            // The session is cast with as, so a data session that is not a unit of work reaches
            // the lookup as null.
            IUnitOfWork unitOfWork = args.DataSession as IUnitOfWork;
            ISAPITransferMoneyEvent transferMoney = (ISAPITransferMoneyEvent)businessObject;
            if ( transferMoney.ToAccountId != null )
            {
                if ( args.Context.GetObjectById<ISAPIAccountService, IAccount>( unitOfWork, transferMoney.ToAccountId.Value ) == null )
                {
                    args.Result.Code = ValidationCodes.ENTITY_TransferMoney_ToAccountId_AccountDoesNotExist;
                    return false;
                }
            }
            else
            {
                args.Result.Code = ValidationCodes.ENTITY_PropertyNotNullOrEmpty;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Passes when ToAccountId is null or no account is found; fails only for an existing
        /// account flagged as a header.
        /// </summary>
        public static bool ValidationToAccountNotHeader( object businessObject, BusinessRuleArgs args )
        {
            ISAPITransferMoneyEvent transferMoney = (ISAPITransferMoneyEvent)businessObject;

            IUnitOfWork unitOfWork = args.DataSession as IUnitOfWork;
            if ( transferMoney.ToAccountId != null )
            {
                IAccount account = args.Context.GetObjectById<ISAPIAccountService, IAccount>( unitOfWork, transferMoney.ToAccountId.Value );
                if ( account != null && account.IsHeader )
                {
                    args.Result.Code = ValidationCodes.ENTITY_TransferMoney_ToAccountId_HeaderAccount;
                    return false;
                }

                return true;
            }
            return true;
        }

        /// <summary>
        /// Same shape as the header rule: fails only for an account that is found and has
        /// IsPostable false.
        /// </summary>
        public static bool ValidationToAccountPostable( object businessObject, BusinessRuleArgs args )
        {
            ISAPITransferMoneyEvent transferMoney = (ISAPITransferMoneyEvent)businessObject;

            IUnitOfWork unitOfWork = args.DataSession as IUnitOfWork;
            if ( transferMoney.ToAccountId != null )
            {
                IAccount account = args.Context.GetObjectById<ISAPIAccountService, IAccount>( unitOfWork, transferMoney.ToAccountId.Value );
                if ( account != null && !account.IsPostable )
                {
                    args.Result.Code = ValidationCodes.ENTITY_TransferMoney_ToAccountId_AccountNotPosting;
                    return false;
                }

                return true;
            }
            return true;
        }

        /// <summary>
        /// Only two combinations pass for a found account: an asset account with the bank subtype,
        /// or a liability account with the credit card subtype. For example, an asset account with
        /// the credit card subtype fails both tests and gets the not-bank-or-credit-card code.
        /// </summary>
        public static bool ValidationToAccountBankOrCreditCard( object businessObject, BusinessRuleArgs args )
        {
            ISAPITransferMoneyEvent transferMoney = (ISAPITransferMoneyEvent)businessObject;

            IUnitOfWork unitOfWork = args.DataSession as IUnitOfWork;
            if ( transferMoney.ToAccountId != null )
            {
                IAccount account = args.Context.GetObjectById<ISAPIAccountService, IAccount>( unitOfWork, transferMoney.ToAccountId.Value );
                if ( account != null )
                {
                    if ( !( account.AccountType == VALNEVIK.Huxley.API.Entities.AccountType.Asset && account.SubType == VALNEVIK.Huxley.API.Entities.SubAccountType.Bank ) )
                    {
                        if ( !( account.AccountType == VALNEVIK.Huxley.API.Entities.AccountType.Liability && account.SubType == VALNEVIK.Huxley.API.Entities.SubAccountType.CreditCard ) )
                        {
                            args.Result.Code = ValidationCodes.ENTITY_TransferMoney_ToAccountId_NotBankOrCredtiCard;
                            return false;
                        }
                    }
                }

                return true;
            }
            return true;
        }

        /// <summary>
        /// Mirror of the to-account existence rule for FromAccountId. It uses the from-account
        /// not-found code, and the same generic code for a null id.
        /// </summary>
        public static bool ValidationFromAccountIdExists( object businessObject, BusinessRuleArgs args )
        {
            ISAPICompanyFile companyFile = args.CompanyFile;

            IUnitOfWork unitOfWork = args.DataSession as IUnitOfWork;
            ISAPITransferMoneyEvent transferMoney = (ISAPITransferMoneyEvent)businessObject;
            if ( transferMoney.FromAccountId != null )
            {
                if ( args.Context.GetObjectById<ISAPIAccountService, IAccount>( unitOfWork, transferMoney.FromAccountId.Value ) == null )
                {
                    args.Result.Code = ValidationCodes.ENTITY_TransferMoney_FromAccountId_AccountDoesNotExist;
                    return false;
                }
            }
            else
            {
                args.Result.Code = ValidationCodes.ENTITY_PropertyNotNullOrEmpty;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Mirror of the to-account header rule, reading FromAccountId and setting the from-account
        /// header code.
        /// </summary>
        public static bool ValidationFromAccountNotHeader( object businessObject, BusinessRuleArgs args )
        {
            ISAPITransferMoneyEvent transferMoney = (ISAPITransferMoneyEvent)businessObject;

            IUnitOfWork unitOfWork = args.DataSession as IUnitOfWork;
            if ( transferMoney.FromAccountId != null )
            {
                IAccount account = args.Context.GetObjectById<ISAPIAccountService, IAccount>( unitOfWork, transferMoney.FromAccountId.Value );
                if ( account != null && account.IsHeader )
                {
                    args.Result.Code = ValidationCodes.ENTITY_TransferMoney_FromAccountId_HeaderAccount;
                    return false;
                }

                return true;
            }
            return true;
        }

        /// <summary>
        /// Mirror of the to-account postable rule for FromAccountId; a null id or an account that
        /// is not found passes.
        /// </summary>
        public static bool ValidationFromAccountPostable( object businessObject, BusinessRuleArgs args )
        {
            ISAPITransferMoneyEvent transferMoney = (ISAPITransferMoneyEvent)businessObject;

            IUnitOfWork unitOfWork = args.DataSession as IUnitOfWork;
            if ( transferMoney.FromAccountId != null )
            {
                IAccount account = args.Context.GetObjectById<ISAPIAccountService, IAccount>( unitOfWork, transferMoney.FromAccountId.Value );
                if ( account != null && !account.IsPostable )
                {
                    args.Result.Code = ValidationCodes.ENTITY_TransferMoney_FromAccountId_AccountNotPosting;
                    return false;
                }

                return true;
            }
            return true;
        }

        /// <summary>
        /// Same asset-bank or liability-credit-card test as the to-account rule, applied to the
        /// from-account with its own failure code.
        /// </summary>
        public static bool ValidationFromAccountBankOrCreditCard( object businessObject, BusinessRuleArgs args )
        {
            ISAPITransferMoneyEvent transferMoney = (ISAPITransferMoneyEvent)businessObject;

            IUnitOfWork unitOfWork = args.DataSession as IUnitOfWork;
            if ( transferMoney.FromAccountId != null )
            {
                IAccount account = args.Context.GetObjectById<ISAPIAccountService, IAccount>( unitOfWork, transferMoney.FromAccountId.Value );
                if ( account != null )
                {
                    if ( !( account.AccountType == VALNEVIK.Huxley.API.Entities.AccountType.Asset && account.SubType == VALNEVIK.Huxley.API.Entities.SubAccountType.Bank ) )
                    {
                        if ( !( account.AccountType == VALNEVIK.Huxley.API.Entities.AccountType.Liability && account.SubType == VALNEVIK.Huxley.API.Entities.SubAccountType.CreditCard ) )
                        {
                            args.Result.Code = ValidationCodes.ENTITY_TransferMoney_FromAccountId_NotBankOrCredtiCard;
                            return false;
                        }
                    }
                }

                return true;
            }
            return true;
        }

        /// <summary>
        /// Fails only when both ids have values and they are equal. If either id is null the rule
        /// passes, and the null id is reported by its existence rule.
        /// </summary>
        public static bool ValidationAccountsNotSame( object businessObject, BusinessRuleArgs args )
        {
            ISAPITransferMoneyEvent transferMoney = (ISAPITransferMoneyEvent)businessObject;
            // Nullable != compares the underlying values when both are present; for example, ids 5
            // and 5 skip this branch and fail.
            if ( ( transferMoney.ToAccountId == null ) || ( transferMoney.FromAccountId == null ) || ( transferMoney.ToAccountId != transferMoney.FromAccountId ) )
            {
                return true;
            }

            args.Result.Code = ValidationCodes.ENTITY_TransferMoney_AccountsSame;
            return false;
        }
    }
}
