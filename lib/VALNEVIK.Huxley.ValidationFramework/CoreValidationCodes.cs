namespace VALNEVIK.Huxley.ValidationFramework
{
    /// <summary>
    /// The codes of the rules on records that number documents (an account's number sequence).
    /// </summary>
    public static class CoreValidationCodes
    {
        public const ValidationCodes InvalidAccountId = ValidationCodes.InvalidAccountId;

        public const ValidationCodes InvalidIdentifierSequenceType = ValidationCodes.InvalidIdentifierSequenceType;
    }
}
