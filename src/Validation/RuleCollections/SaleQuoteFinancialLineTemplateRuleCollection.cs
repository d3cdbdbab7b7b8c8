/*
 * Registers three rules for an ISaleQuoteFinancialLineTemplate. They parallel
 * SaleQuoteFinancialLineRuleCollection, with the same messages but Template-prefixed message
 * codes. The tax-type handler comes from FinanceTaxCodeLineValidation rather than
 * TaxableLineValidation, and no linked-account rule is registered. The severities match the
 * non-template collection: tax type and precision are Failures, and the account check is a
 * Warning.
 */
namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    using VALNEVIK.Huxley.API.Business;
    using VALNEVIK.Huxley.API.Constants;
    using VALNEVIK.Huxley.API.Core.Validation;
    using VALNEVIK.Huxley.API.Entities.Lines;
    using VALNEVIK.Huxley.API.Repository;
    using VALNEVIK.Huxley.API.Services;
    using VALNEVIK.Huxley.API.Services.Tax;
    using VALNEVIK.Huxley.ValidationFramework;
    using VALNEVIK.Huxley.Services.Validation;
    using VALNEVIK.Huxley.Services.Validation.Core;
    using VALNEVIK.Huxley.Services.Validation.EntityValidation;
    using VALNEVIK.Huxley.ValidationFramework;

    /// <summary>
    /// Entity Validation for SaleQuoteFinancialLineTemplate
    /// </summary>
    public class SaleQuoteFinancialLineTemplateRuleCollection : RuleCollection<ISaleQuoteFinancialLineTemplate>
    {
        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SaleQuoteFinancialLineTemplateRuleCollection"/> class.
        /// </summary>
        public SaleQuoteFinancialLineTemplateRuleCollection()
        {


            // The message text is identical to the non-template tax-type rule, but the handler
            // differs. The code TemplateTaxTypeInvalidForBusinessEventMessage is what tells the
            // two results apart.
            this.Add(
                new BusinessRule(
                    new BusinessRuleHandler(
                        FinanceTaxCodeLineValidation.ValidationTaxCodeType) /* Checks the tax type is valid for quote deposits */,
                    Severity.Failure,
                    PROPERTY_TAXCODEID,
                    "Import Duty and Input taxed are invalid tax types for deposits.",
                    RuleType.Default,
                    BusinessEventValidationCodes.TemplateTaxTypeInvalidForBusinessEventMessage));

            // This rule shares FinanceLineValidation.ValidationIncomeOrOtherIncomeAccount with the
            // non-template collection; only the message code differs.
            this.Add(
                new BusinessRule(
                    new BusinessRuleHandler(
                        FinanceLineValidation.ValidationIncomeOrOtherIncomeAccount) /* Is valid and allowed*/,
                    Severity.Warning,
                    PROPERTY_LINE_ACCOUNTID,
                    "The account used to allocate a sale is usually an income account.",
                    RuleType.Default,
                    BusinessEventValidationCodes.TemplateNotIncomeOrOtherIncomeMessage));

            // This uses the short BusinessRule form without a message code, as the non-template
            // precision rule does, and passes no digit count.
            this.Add(
                new BusinessRule(
                    new BusinessRuleHandler(
                        CommonBusinessRules.DecimalPrecision)/*Checks the maximum decimal places allowed*/,
                    Severity.Failure,
                    PROPERTY_AMOUNT,
                    "The amount field has incorrect decimal precision"));
        }

        #endregion

        #region Constants



        /// <summary>
        /// The property_ taxcodeid
        /// </summary>
        private const string PROPERTY_TAXCODEID = "TaxCodeId";

        /// <summary>
        /// The property_ line_ accountid.
        /// </summary>
        private const string PROPERTY_LINE_ACCOUNTID = "AccountId";

        /// <summary>
        /// The property_ amount
        /// </summary>
        private const string PROPERTY_AMOUNT = "Amount";

        #endregion
    }
}
