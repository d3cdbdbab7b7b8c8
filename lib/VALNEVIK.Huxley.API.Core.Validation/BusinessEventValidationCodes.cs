namespace VALNEVIK.Huxley.API.Core.Validation
{
    /// <summary>
    /// The codes that the line rules of sale quotes and their templates give their results; a template's rule has a code
    /// of its own, so that its result can be told apart from the live line's.
    /// </summary>
    public static class BusinessEventValidationCodes
    {
        public const VALNEVIK.Huxley.ValidationFramework.ValidationCodes TaxTypeInvalidForBusinessEventMessage = VALNEVIK.Huxley.ValidationFramework.ValidationCodes.TaxTypeInvalidForBusinessEventMessage;

        public const VALNEVIK.Huxley.ValidationFramework.ValidationCodes TemplateTaxTypeInvalidForBusinessEventMessage = VALNEVIK.Huxley.ValidationFramework.ValidationCodes.TemplateTaxTypeInvalidForBusinessEventMessage;

        public const VALNEVIK.Huxley.ValidationFramework.ValidationCodes TaxCodeNeedsLinkedAccountMessage = VALNEVIK.Huxley.ValidationFramework.ValidationCodes.TaxCodeNeedsLinkedAccountMessage;

        public const VALNEVIK.Huxley.ValidationFramework.ValidationCodes NotIncomeOrOtherIncomeMessage = VALNEVIK.Huxley.ValidationFramework.ValidationCodes.NotIncomeOrOtherIncomeMessage;

        public const VALNEVIK.Huxley.ValidationFramework.ValidationCodes TemplateNotIncomeOrOtherIncomeMessage = VALNEVIK.Huxley.ValidationFramework.ValidationCodes.TemplateNotIncomeOrOtherIncomeMessage;

        public const VALNEVIK.Huxley.ValidationFramework.ValidationCodes IncomeAccountForFreightLinkedAccountReuiredMessage = VALNEVIK.Huxley.ValidationFramework.ValidationCodes.IncomeAccountForFreightLinkedAccountReuiredMessage;

        public const VALNEVIK.Huxley.ValidationFramework.ValidationCodes TemplateIncomeAccountForFreightLinkedAccountReuiredMessage = VALNEVIK.Huxley.ValidationFramework.ValidationCodes.TemplateIncomeAccountForFreightLinkedAccountReuiredMessage;
    }
}
