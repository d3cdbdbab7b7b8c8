/*
 * Checks an EFT code only for a payment posted to the account set as the ATO trust account
 * default, from a government card whose bank details form an ATO trust account. If that code is
 * then invalid, the supplied validation code is written to the result. Every path returns true, so
 * the outcome is carried only by the result code.
 */
using System.Linq;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Utilities;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    public static class AtoEftCodeValidation
    {
        public static bool IsAtoEftCodeValid(string eftCode, int? cardId, int? accountId, BusinessRuleArgs businessRuleArgs, ValidationCodes validationCode)
        {
            // A null or empty code, or no account, skips the check.
            if (string.IsNullOrEmpty(eftCode))
            {
                return true;
            }
            if (!accountId.HasValue)
            {
                return true;
            }

            // Only the first ATO trust account setting that has an account is used; with none,
            // every account passes.
            var accountSetting = businessRuleArgs.Context.DefaultAccounts
                .Where(a => a.AccountId.HasValue && a.SettingType == DefaultAccountSettingType.ATOTrustAccount)
                .FirstOrDefault();
            if (accountSetting == null || accountId != accountSetting.AccountId)
            {
                return true;
            }
            if (IsATOAccount(cardId, businessRuleArgs) && !ATOUtility.IsValidATOEFTCode(eftCode))
            {
                businessRuleArgs.Result.Code = validationCode;
            }

            return true;
        }
        private static bool IsATOAccount(int? cardId, BusinessRuleArgs args)
        {
            if (cardId.HasValue)
            {
                var companyFile = (ISAPICompanyFile)args.CompanyFile;
                var uow = args.DataSession as IUnitOfWork;
                // Only government cards are checked further; the fetched card is cast to
                // ISupplier, so such a card must implement it.
                if (GetCardRepository(companyFile).CardIsType(uow, cardId.Value, CardType.Government))
                {
                    var paymentCard = (ISupplier)args.Context.GetObjectById<ISAPICardService, ICard>(uow, cardId.Value);
                    // With no payment details, a missing card id or a non-government card, the
                    // card is not treated as an ATO account.
                    if (paymentCard.PaymentDetails != null)
                    {
                        var bsbNumber = paymentCard.PaymentDetails.BankDetails.BankNumber;
                        var accountNumber = paymentCard.PaymentDetails.BankDetails.AccountNumber;
                        return ATOUtility.IsValidATOTrustAccount(bsbNumber, accountNumber);
                    }

                }              
            }
            return false;
        }
        private static ICardRepository GetCardRepository(ISAPICompanyFile companyFile)
        {
            return companyFile.RepositoryFactory.GetRepository<ISAPICard>() as ICardRepository;
        }
        
    }
}
