using System.Linq;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.Services.API.Core;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    /// <summary>
    /// This class provides validation checks for <see cref="IPayLiabilityEvent"/> entities.
    /// </summary>
    public static class PayLiabilityEventValidation
    {
        /// <summary>
        /// This method ensures a pay liability event has a line associated with it.
        /// </summary>
        /// <param name="businessObject">The pay liability event being validated</param>
        /// <param name="args">The business rule arguments</param>
        /// <returns>True if the pay liability event is valid, otherwise false</returns>
        public static bool HasLines(object businessObject, BusinessRuleArgs args)
        {
            // Lines is read without a null check, so a null collection throws here instead of
            // returning the no-lines code; an empty list is the only failing case.
            if (((IPayLiabilityEvent)businessObject).Lines.Count == 0)
            {
                args.Result.Code = ValidationCodes.PayLiabilityEventHasNoLines;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Checks that a card is provided when the Pay Liabilities Account is a bank account
        /// </summary>
        /// <param name="businessObject">Pay Liabilities Event</param>
        /// <param name="args">business rule args</param>
        /// <returns></returns>
        public static bool AccountRequiresCard(object businessObject, BusinessRuleArgs args)
        {
            IPayLiabilityEvent liabilitiesEvent = (IPayLiabilityEvent)businessObject;
            // SingleOrDefault throws if more than one default setting of this type is present, and
            // returns null when none is set, in which case the rule passes.
            var defaultSetting = args.Context.DefaultAccounts.SingleOrDefault(a => a.SettingType == DefaultAccountSettingType.PayLiabilitiesBankFromAccount);
            if (defaultSetting != null)
            {
                // A card is demanded only when the event pays from the configured default pay
                // liabilities bank account; any other account passes regardless of CardId.
                if (defaultSetting.AccountId == liabilitiesEvent.AccountId)
                {
                    if (!liabilitiesEvent.CardId.HasValue)
                    {
                        // The code name speaks of a banking account, but it is raised here when
                        // the default account is used and no card is given.
                        args.Result.Code = ValidationCodes.PayrollLiabilitiesAccountIdMustBeBankingAccountWhenCardIdIsNotProvided;
                        return false; //fail
                    }
                }
            }
            return true; //pass
        }

        /// <summary>
        /// Passes when no card is given; when one is, the card must be of supplier type in the
        /// current unit of work.
        /// </summary>
        public static bool CardTypeIsSupplier(object entity, BusinessRuleArgs args)
        {
            // The cast to ISAPICompanyFile and to ICardRepository throws if the company file or
            // the repository is of another type, so this rule relies on both.
            var cardRepository = (ICardRepository)((ISAPICompanyFile)args.CompanyFile)
                .RepositoryFactory
                .GetRepository<ISAPICard>();

            var paymentEvent = (IPayLiabilityEvent)entity;
            if (paymentEvent.CardId != null)
            {
                // CardId.Value is safe here because the null case was excluded just above.
                if (!cardRepository.CardIsType((IUnitOfWork)args.DataSession, paymentEvent.CardId.Value, CardType.Supplier))
                {
                    args.Result.Code = ValidationCodes.PayLiabilityEventCardIdMustBeSupplierType;
                    return false;
                }
            }

            return true;
        }

      /// <summary>
      /// This method checks that a validation statement is provided when paying from the default pay liabilities bank account
      /// </summary>
      /// <param name="businessObject"></param>
      /// <param name="args"></param>
      public static bool ValidationStatementProvided(object businessObject, BusinessRuleArgs args)
      {
         var paymentEvent = (IPayLiabilityEvent)businessObject;
         // SingleOrDefault throws when there is more than one setting of this type and returns
         // null when none is set, in which case the rule passes, as in AccountRequiresCard.
         var defaultBankFromAccount = args.Context.DefaultAccounts.Where(a => a.SettingType == DefaultAccountSettingType.PayLiabilitiesBankFromAccount)
            .SingleOrDefault();
         // Text01 holds the validation statement; both null and empty count as not provided, but
         // whitespace counts as provided.
         if(defaultBankFromAccount != null && paymentEvent.AccountId == defaultBankFromAccount.AccountId
            && string.IsNullOrEmpty(paymentEvent.Text01))
         {
            args.Result.Code = ValidationCodes.PayLiabilitiesValidationStatementMustBeProvided;
            return false;
         }
         return true;
      }

      /// <summary>
      /// This method checks the customer's validation statement if ato eft code is 075 
      /// </summary>
      public static bool ValidationAtoEFTCode(object businessObject, BusinessRuleArgs args)
      {
         var entity = (IPayLiabilityEvent)businessObject;
         // All of the decision is made by the shared helper, which receives the statement, card,
         // account and the error code to set when it fails.
         return AtoEftCodeValidation.IsAtoEftCodeValid(entity.Text01, entity.CardId, entity.AccountId, args, 
            ValidationCodes.PayLiabilitiesValidationStatementRequiredWhenAtoEFTCodeIs075);
      }
   }
}
