/*
 * Checks that a bank feed rule account points to an existing bank feed account; an AccountId of
 * zero or below counts as not set and passes without any lookup.
 */
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.BankFeeds;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.Services.BankFeeds;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    public class BankFeedRuleAccountValidation
    {
        public static bool BankFeedAccountIdExists(object businessObject, BusinessRuleArgs args)
        {
            var account = (IBankFeedRuleAccount)businessObject;
            if (account.AccountId <= 0)
                return true;

            // The service is created on each call from the company file's application, and a false
            // answer from HasBankFeedAccount fails the rule with BankFeedIDNotFound.
            var service = args.CompanyFile.Application.CreateService<IBankFeedAccountService>(args.CompanyFile);
            if (!service.HasBankFeedAccount(account.AccountId))
            {
                args.Result.Code = ValidationCodes.BankFeedIDNotFound;
                return false;
            }

            return true;
        }
    }
}
