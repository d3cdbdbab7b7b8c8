namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    using VALNEVIK.Huxley.API.Entities;
    using VALNEVIK.Huxley.API.Enums;
    using VALNEVIK.Huxley.ValidationFramework;
    using VALNEVIK.Huxley.ValidationFramework;
    using VALNEVIK.Huxley.Services.API.Entities;
    using VALNEVIK.Huxley.Services.API.EntityServices;

    /// <summary>
    /// Static class that holds validation logic for AccountIdentifierSequence
    /// </summary>
    public static class AccountIdentifierSequenceValidation
    {
        /// <summary>
        /// Validation rule to ensure that the account being used is either BankAccount or Cheque Account
        /// </summary>
        /// <param name="businessObject">The entity being used.</param>
        /// <param name="args">Validation context service for performing actions.</param>
        /// <returns>Returns whether the validation was valid or not.</returns>
        public static bool AccountIdIsBankType(object businessObject, BusinessRuleArgs args)
        {
            ISAPIAccountIdentifierSequence entity = (ISAPIAccountIdentifierSequence)businessObject;

            // The account is looked up in the caller's data session, so it must be available to
            // that session.
            var account = args.Context.GetObjectById<ISAPIAccountService, IAccount>(args.DataSession, entity.AccountId);

            // When the account is missing, the same code is reported as when its type is wrong.
            if (account == null)
            {
                args.Result.Code = CoreValidationCodes.InvalidAccountId;
                return false;
            }

            // Only the BankAccount and TaxAccount subtypes are accepted.
            if (account.SubType != SubAccountType.BankAccount && account.SubType != SubAccountType.TaxAccount)
            {
                args.Result.Code = CoreValidationCodes.InvalidAccountId;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Validation rule to ensure that the Sequence Type is BankAccount
        /// </summary>
        /// <param name="businessObject">The entity being used.</param>
        /// <param name="args">Validation context service for performing actions.</param>
        /// <returns>Returns whether the validation was valid or not.</returns>
        public static bool TypeIsBankAccount(object businessObject, BusinessRuleArgs args)
        {
            // The cast fails with an exception if the object is not the sequence type; it is not
            // reported as a rule failure.
            IIdentifierSequence entity = (ISAPIAccountIdentifierSequence)businessObject;

            // Any other sequence type is refused with its own validation code.
            if (entity.SequenceType != IdentifierSequenceEventType.BankAccount)
            {
                args.Result.Code = CoreValidationCodes.InvalidIdentifierSequenceType;
                return false;
            }

            return true;
        }

    }
}
