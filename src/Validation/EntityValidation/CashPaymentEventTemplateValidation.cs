/*
 * Business-rule callbacks for cash payment event templates: each sets args.Result.Code and returns
 * false on failure. The card rule ties the template's account to the company's bank-charge default
 * account and then restricts the card type. The account rules check that the account exists and
 * that it is a cash account. The customer and supplier rules cast the template to ITransferEvent
 * and go through the card service, the sale-event service and the purchase-event repository.
 */
namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    using System.Linq;
    using VALNEVIK.Huxley.API;
    using VALNEVIK.Huxley.API.Core;
    using VALNEVIK.Huxley.API.Entities;
    using VALNEVIK.Huxley.API.Services.Accounting;
    using VALNEVIK.Huxley.API.Services.Entities;
    using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
    using VALNEVIK.Huxley.BusinessLayer.Core;
    using VALNEVIK.Huxley.Services.API.Core;
    using VALNEVIK.Huxley.Services.API.Entities;
    using VALNEVIK.Huxley.Services.API.EntityServices;
    using VALNEVIK.Huxley.Services.API.Events;
    using VALNEVIK.Huxley.Services.API.Validation;
    using VALNEVIK.Huxley.ValidationFramework;

    public static class CashPaymentEventTemplateValidation
    {
        /// <summary>
        /// Applies only when the template's account equals the bank-charge default account; a
        /// template with any other account, or no account, passes.
        /// </summary>
        public static bool ValidationCardValid(object businessObject, BusinessRuleArgs args)
        {
            var companyFile = (ISAPICompanyFile)args.CompanyFile;
            var boEntity = (ICashPaymentEventTemplate)businessObject;

            // validate the Account against DefaultAccounts
            var bankChargeDefaultAccount = args.Context.DefaultAccounts.Where(a => a.SettingType == DefaultAccountSettingType.BankCharge).SingleOrDefault();
            // SingleOrDefault gives null when no default account has the BankCharge setting type,
            // and the rule then passes; more than one such setting throws instead of picking one.
            if (boEntity.AccountId != null && bankChargeDefaultAccount != null && bankChargeDefaultAccount.AccountId == boEntity.AccountId)
            {
                if (boEntity.CardId != null)
                {
                    var card = args.Context.GetObjectById<ISAPICardService, ICard>(args.DataSession, boEntity.CardId.Value);
                    // Only employee or supplier cards are accepted for bank charges. A card id that
                    // resolves to no card passes here, leaving existence to other rules.
                    if (card == null || card.Type == CardType.Employee || card.Type == CardType.Supplier)
                    {
                        return true;
                    }
                    else
                    {
                        // card type is not valid.
                        args.Result.Code = ValidationCodes.CashPaymentEventCardInvalidForDefaultBankCharge;
                        // The failure carries the card type and the card itself as message
                        // parameters.
                        args.Result.Parameters = new object[]
                        {
                            card.Type,
                            card
                        };
                        return false;
                    }
                }
                else
                {
                    // default bank charge account, Card can't be null
                    args.Result.Code = ValidationCodes.CashPaymentEventTemplateCardMandatoryForDefaultBankChargeAccount;
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// A template with no account passes; an id that is set must exist in the account service.
        /// </summary>
        public static bool ValidationAccountExists(object businessObject, BusinessRuleArgs args)
        {
            var boEntity = (ICashPaymentEventTemplate)businessObject;
            if (boEntity.AccountId != null)
            {
                if (!args.Context.ItemExists<ISAPIAccountService, IAccount>(args.DataSession, boEntity.AccountId.Value))
                {
                    args.Result.Code = ValidationCodes.CashPaymentEventTemplateAccountIdIsInvalid;
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Uses the same cash-account test as CashEventValidation.ValidationAccountIsCashAccount:
        /// BankBalance assets and LinesOfCredit liabilities pass, and an id with no account behind
        /// it fails.
        /// </summary>
        public static bool ValidationAccountIsCashAccount(object businessObject, BusinessRuleArgs args)
        {
            var boEntity = (ICashPaymentEventTemplate)businessObject;

            // A template without an account passes; a set account must be a cash account.
            if (!boEntity.AccountId.HasValue)
            {
                return true;
            }
            var account = args.Context.GetObjectById<ISAPIAccountService, IAccount>(args.DataSession, boEntity.AccountId.Value);
            if (account != null)
            {
                if (account.AccountType == AccountType.Asset && account.SubType == SubAccountType.BankBalance ||
                    account.AccountType == AccountType.Liability && account.SubType == SubAccountType.LinesOfCredit)
                {
                    return true;
                }
            }

            args.Result.Code = ValidationCodes.AccountMustBeCashAccount;
            return false;
        }

        /// <summary>
        /// The card type and any existing sales are both checked through services created from the
        /// company file, so a customer card already referenced by a sale fails.
        /// </summary>
        public static bool ValidationCustomerHasSales(object businessObject, BusinessRuleArgs args)
        {
            var companyFile = (ISAPICompanyFile)args.CompanyFile;
            var dataSession = args.DataSession;
            var boEntity = (ITransferEvent)businessObject;
            if (boEntity.CardId != null)
            {
                if (companyFile.Application.CreateService<ICardService>(companyFile).CardIsType(boEntity.CardId.Value, CardType.Customer))
                {
                    if (companyFile.Application.CreateService<ISaleEventService>(companyFile).HasReferencedCard(boEntity.CardId.Value))
                    {
                        args.Result.Code = ValidationCodes.CustomerHasSalesValidationError;
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// The card type comes from the card service, while referenced purchases come from the
        /// purchase-event repository using the data session; a supplier card referenced by any
        /// purchase fails.
        /// </summary>
        public static bool ValidationSupplierHasPurchases(object businessObject, BusinessRuleArgs args)
        {
            var companyFile = (ISAPICompanyFile)args.CompanyFile;
            var dataSession = args.DataSession;
            var boEntity = (ITransferEvent)businessObject;
            if (boEntity.CardId != null)
            {
                if (companyFile.Application.CreateService<ICardService>(companyFile).CardIsType(boEntity.CardId.Value, CardType.Supplier))
                {
                    var purchaseEventRepo = (IPurchaseEventRepository)companyFile.RepositoryFactory.GetRepository<ISAPIPurchaseEvent>();

                    if (purchaseEventRepo.HasReferencedCard((IUnitOfWork)dataSession, boEntity.CardId.Value))
                    {
                        args.Result.Code = ValidationCodes.SupplierHasPurchasesValidationError;
                        return false;
                    }
                }
            }

            return true;
        }
    }
}
