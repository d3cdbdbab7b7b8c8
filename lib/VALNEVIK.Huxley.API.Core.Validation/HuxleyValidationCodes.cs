namespace VALNEVIK.Huxley.API.Core.Validation
{
    /// <summary>
    /// The codes of the tax rules of a taxable line.
    /// </summary>
    public static class HuxleyValidationCodes
    {
        public const VALNEVIK.Huxley.ValidationFramework.ValidationCodes InvalidTaxCodeId = VALNEVIK.Huxley.ValidationFramework.ValidationCodes.Error_2543_InvalidTaxCodeId;
    }
}
