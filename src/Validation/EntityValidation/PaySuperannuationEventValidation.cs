using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.PaymentBuilder;
using VALNEVIK.Huxley.BusinessLayer.API.PayrollAU.BusinessLogicServices;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.BusinessLogicLayer.PayrollAU.BusinessLogicServices;
using VALNEVIK.Huxley.ValidationFramework;

using ISAPISuperannuationFund = VALNEVIK.Huxley.Services.API.PayrollAU.Entities.ISAPISuperannuationFund;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    /// <summary>
    /// This class provides validation checks for pay superannuation events.
    /// </summary>
    public static class PaySuperannuationEventValidation
    {
        /// <summary>
        /// Ensures that a superannuation event account is a suitable bank subtype where provided.
        /// </summary>
        /// <param name="businessObject"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        public static bool AccountIsBankSubType(object businessObject, BusinessRuleArgs args)
        {
            var superannuationEvent = (IPaySuperannuationEvent)businessObject;
            // No account means no bank constraint applies, so the rule passes.
            if (superannuationEvent.AccountId == null)
            {
                return true;
            }

            // A missing account lookup yields null, and then the rule passes rather than failing.
            var account = args.Context.GetObjectById<ISAPIAccountService, IAccount>(args.DataSession, superannuationEvent.AccountId.Value);
            if (account != null)
            {
                // Check we are Banking and only Bank
                if (account.AccountType != AccountType.Banking || account.SubType != SubAccountType.Bank)
                {
                    // Both the Banking type and the Bank subtype are required; a Banking account
                    // with another subtype fails.
                    args.Result.Code = ValidationCodes.PaySuperFundAccountIdMustBeBankAccount;
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// This method ensures an superannuation event has a line associated with it.
        /// </summary>
        /// <param name="businessObject"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        public static bool HasLines(object businessObject, BusinessRuleArgs args)
        {
            // Lines is read without a null check, so only an empty list produces the no-lines
            // code.
            if (((IPaySuperannuationEvent)businessObject).Lines.Count == 0)
            {
                args.Result.Code = ValidationCodes.PaySuperannuationHasNoLines;
                return false;
            }

            return true;
        }
    }
}
