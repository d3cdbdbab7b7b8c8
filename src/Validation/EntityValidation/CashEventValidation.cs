/*
 * Business-rule callbacks for transfer events: each casts the object to IBaseTransferEvent, and on
 * failure it sets args.Result.Code and returns false. The customer and supplier rules share a
 * private helper that fetches the card repository. Each confirms the event's card is of the given
 * type, then asks the sale or purchase repository whether that card already has sales or
 * purchases. The account rule accepts only an asset account of sub-type BankBalance or a liability
 * account of sub-type LinesOfCredit.
 */
namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    using VALNEVIK.Huxley.API;
    using VALNEVIK.Huxley.API.Core;
    using VALNEVIK.Huxley.API.Entities;
    using VALNEVIK.Huxley.API.Services.Entities;
    using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
    using VALNEVIK.Huxley.BusinessLayer.Core;
    using VALNEVIK.Huxley.Services.API.Core;
    using VALNEVIK.Huxley.Services.API.Entities;
    using VALNEVIK.Huxley.Services.API.Events;
    using VALNEVIK.Huxley.Services.API.Validation;
    using VALNEVIK.Huxley.ValidationFramework;
    using VALNEVIK.Huxley.Services.API.EntityServices;

    public static class CashEventValidation
    {
        /// <summary>
        /// An event without a card passes, as does one whose card is not a customer; a customer
        /// card with any existing sale fails.
        /// </summary>
        public static bool ValidationCustomerHasSales(object businessObject, BusinessRuleArgs args)
        {
            var companyFile = (ISAPICompanyFile)args.CompanyFile;
            var dataSession = args.DataSession;
            var boEntity = (IBaseTransferEvent)businessObject;
            if (boEntity.CardId.HasValue)
            {
                var cardId = boEntity.CardId.Value;
                if (GetCardRepository(companyFile).CardIsType(dataSession as IUnitOfWork, cardId, CardType.Customer))
                {
                    var saleEventRepo = (ISaleEventRepository)companyFile.RepositoryFactory.GetRepository<ISAPISaleEvent>();

                    if (saleEventRepo.IsSalesExistsByCustomer((IUnitOfWork)dataSession, cardId))
                    {
                        args.Result.Code = ValidationCodes.CustomerHasSalesValidationError;
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Uses the as operator, so a repository that isn't an ICardRepository comes back as null.
        /// </summary>
        private static ICardRepository GetCardRepository(ISAPICompanyFile companyFile)
        {
            return companyFile.RepositoryFactory.GetRepository<ISAPICard>() as ICardRepository;
        }

        /// <summary>
        /// Mirrors the customer rule for suppliers, but it counts the purchases on the card and
        /// fails when the count is above zero.
        /// </summary>
        public static bool ValidationSupplierHasPurchases(object businessObject, BusinessRuleArgs args)
        {
            var companyFile = (ISAPICompanyFile)args.CompanyFile;
            var dataSession = args.DataSession;
            var boEntity = (IBaseTransferEvent)businessObject;
            if (boEntity.CardId.HasValue)
            {
                var cardId = boEntity.CardId.Value;
                if (GetCardRepository(companyFile).CardIsType(dataSession as IUnitOfWork, cardId, CardType.Supplier))
                {
                    var purchaseEventRepo = (IPurchaseEventRepository)companyFile.RepositoryFactory.GetRepository<ISAPIPurchaseEvent>();

                    if (purchaseEventRepo.GetPurchasesByCardIdCount((IUnitOfWork)dataSession, cardId) > 0)
                    {
                        args.Result.Code = ValidationCodes.SupplierHasPurchasesValidationError;
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// A missing account id passes. An id that resolves to no account fails, as does any
        /// account other than an asset of sub-type BankBalance or a liability of sub-type
        /// LinesOfCredit.
        /// </summary>
        public static bool ValidationAccountIsCashAccount(object businessObject, BusinessRuleArgs args)
        {
            var boEntity = (IBaseTransferEvent)businessObject;
            if (!boEntity.AccountId.HasValue)
            {
                return true;
            }

            var account = args.Context.GetObjectById<ISAPIAccountService, IAccount>(args.DataSession, boEntity.AccountId.Value);
            // The null check comes first, so the type and sub-type are only read from an account
            // that was found.
            if ((account != null) && ((account.AccountType == AccountType.Asset && account.SubType == SubAccountType.BankBalance)
                || (account.AccountType == AccountType.Liability && account.SubType == SubAccountType.LinesOfCredit)))
            {
                return true;
            }

            args.Result.Code = ValidationCodes.AccountMustBeCashAccount;
            return false;
        }
    }
}
