namespace VALNEVIK.Huxley.API.Core.Validation
{
    /// <summary>
    /// The codes of the sale freight line rules.
    /// </summary>
    public static class AR00292Codes
    {
        public const VALNEVIK.Huxley.ValidationFramework.ValidationCodes FreightAccountNotIncomeAccountG = VALNEVIK.Huxley.ValidationFramework.ValidationCodes.FreightAccountNotIncomeAccountG;
    }
}
