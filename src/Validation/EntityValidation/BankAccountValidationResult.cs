namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    /// <summary>
    /// Validation result received from the bank account validation rule. It indicates whether the bank account is valid and what the
    /// reason for the failure is if the account is invalid.
    /// </summary>
    public enum BankAccountValidationResult
    {
        /// <summary>
        /// Indicates that the bank account code supplied is incorrect.
        /// </summary>
        InvalidAccountNumber,

        /// <summary>
        /// Indicates that the account does not specify all of the account characters
        /// </summary>
        InvalidAccountNumber_TooShort,

        /// <summary>
        /// Indicates that the bank code provided is invalid.
        /// </summary>
        InvalidBankCode,

        /// <summary>
        /// Indicates that the branch code provided is invalid.
        /// </summary>
        InvalidBranchCode,

        /// <summary>
        /// Indicates that the suffix is invalid.
        /// </summary>
        InvalidSuffix,

        /// <summary>
        /// Indicates that the validation has passed.
        /// </summary>
        Succeed
    }
}
