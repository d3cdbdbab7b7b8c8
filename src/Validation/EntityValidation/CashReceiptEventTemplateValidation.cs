/*
 * Business rules for cash receipt event templates and for transfer events that carry a card. The
 * template rules check that the chosen account exists and is a bank or credit card account. The
 * card rules fail when a customer card already has sales or a supplier card already has purchases.
 * Each rule returns false and sets args.Result.Code on failure.
 */
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.API.Events;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    using VALNEVIK.Huxley.API.Services.Entities;
    using VALNEVIK.Huxley.Services.API.Validation;

    public static class CashReceiptEventTemplateValidation
    {
        public static bool ValidationAccountExists(object businessObject, BusinessRuleArgs args)
        {
            var cashReceiptEventTemplate = (ICashReceiptEventTemplate)businessObject;
            if (cashReceiptEventTemplate.AccountId.HasValue)
            {
                // A template with no account skips this check; a set id must resolve through the
                // account service.
                if (!args.Context.ItemExists<ISAPIAccountService, IAccount>(args.DataSession,
                    cashReceiptEventTemplate.AccountId.Value))
                {
                    args.Result.Code = ValidationCodes.CRTMPL_AccountNotFound;
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// A template without an account passes; a set account must be a bank or credit card
        /// account.
        /// </summary>
        public static bool ValidationAccountIsCashAccount(object businessObject, BusinessRuleArgs args)
        {
            var cashReceiptEventTemplate = (ICashReceiptEventTemplate)businessObject;
            if (!cashReceiptEventTemplate.AccountId.HasValue)
            {
                return true;
            }

            // Unlike the existence check, a missing account falls through to the
            // bank-or-credit-card failure.
            var account = args.Context.GetObjectById<ISAPIAccountService, IAccount>(args.DataSession,
                    cashReceiptEventTemplate.AccountId.Value);
            if (account != null)
            {
                // Only two pairs pass: Asset with CashAssets, or Liability with CreditCard. An
                // Asset account of any other subtype fails.
                if ((account.AccountType == AccountType.Asset && account.SubType == SubAccountType.CashAssets) ||
                        (account.AccountType == AccountType.Liability && account.SubType == SubAccountType.CreditCard))
                {
                    return true;
                }
            }
            args.Result.Code = ValidationCodes.CRTEMPL_AccountMustBeBankOrCreditCard;
            return false;
        }
        
            /// <summary>
            /// Check whether Customer has any sales at all
            /// </summary>
        public static bool ValidationCustomerHasSales(object businessObject, BusinessRuleArgs args)
        {
            var companyFile = (ISAPICompanyFile)args.CompanyFile;
            var dataSession = args.DataSession;
            // These card rules cast the object to ITransferEvent, so they only work on objects
            // that implement it.
            var transferCashEvent = (ITransferEvent)businessObject;
            if (transferCashEvent.CardId != null)
            {
                var customerCard = args.Context.GetObjectById<ISAPICardService, ICard>(args.DataSession, transferCashEvent.CardId.Value);
                if (customerCard != null)
                {
                    // Cards that are missing or not customers pass.
                    if (customerCard.Type == CardType.Customer)
                    {
                        // The 'as' cast gives null if the sale event repository does not implement
                        // ISaleEventRepository.
                        var saleEvent = companyFile.RepositoryFactory.GetRepository<ISAPISaleEvent>()
                            as ISaleEventRepository;

                        // Any existing sale for this customer fails the rule.
                        if (saleEvent.IsSalesExistsByCustomer(dataSession as IUnitOfWork, customerCard.Id))
                        {
							args.Result.Code = ValidationCodes.CAFE_SupplierHasSales;
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Check whether Supplier has any purchases at all
        /// </summary>
        public static bool ValidationSupplierHasPurchases(object businessObject, BusinessRuleArgs args)
        {
            var companyFile = (ISAPICompanyFile)args.CompanyFile;
            var dataSession = args.DataSession;
            var transferCashEvent = (ITransferEvent)businessObject;
            if (transferCashEvent.CardId != null)
            {
                var supplierCard = args.Context.GetObjectById<ISAPICardService, ICard>(args.DataSession, transferCashEvent.CardId.Value);
                if (supplierCard != null)
                {
                    // Cards that are missing or not suppliers pass.
                    if (supplierCard.Type == CardType.Supplier)
                    {
                        var purchaseEventRepository = companyFile.RepositoryFactory.GetRepository<ISAPIPurchaseEvent>()
                            as IPurchaseEventRepository;

                        // A purchase count above zero fails; zero purchases pass.
                        if (purchaseEventRepository.GetPurchasesByCardIdCount(dataSession as IUnitOfWork, supplierCard.Id) > 0)
                        {
                            args.Result.Code = ValidationCodes.CAFE_SupplierHasPurchases;
                            return false;
                        }
                    }
                }
            }
            return true;
        }
    }
}
