/*
 * Declares the checks for a general accounting event template. ValidationTaxCode validates
 * TaxCodeId, and ValidateAmountBalance checks that Lines balance; both handlers come from
 * GeneralAccountingEventTemplateValidation and both rules use Envelope severity.
 */
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    public class GeneralAccountingEventTemplateRuleCollection : RuleCollection<IGeneralAccountingEventTemplate>
    {
        /// <summary>
        /// These keys are literal strings that must match the IGeneralAccountingEventTemplate
        /// member names. Unlike the event collection, the template also checks a tax code property.
        /// </summary>
        private const string PROPERTY_TAXCODEID = "TaxCodeId";
        private const string PROPERTY_LINES = "Lines";

        public GeneralAccountingEventTemplateRuleCollection()
            : base()
        {
            Add(new BusinessRule
                    (
                        new BusinessRuleHandler(GeneralAccountingEventTemplateValidation.ValidationTaxCode),
                        Severity.Envelope,
                        PROPERTY_TAXCODEID,
                        "Invalid Tax Code",
                        RuleType.Rule
                    ));

            // The template uses its own balance handler rather than the one on
            // GeneralAccountingEventValidation.
            Add(new BusinessRule
                    (
                        new BusinessRuleHandler(GeneralAccountingEventTemplateValidation.ValidateAmountBalance),
                        Severity.Envelope,
                        PROPERTY_LINES,
                        "Unbalanced transaction",
                        RuleType.Rule
                    ));
        }
    }
}
