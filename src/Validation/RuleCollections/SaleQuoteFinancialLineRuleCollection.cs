/*
 * Registers four rules for an ISaleQuoteFinancialLine, covering its tax code, its account and the
 * decimal precision of its amount. The first three use the longer BusinessRule form, which adds
 * RuleType.Default and a message code from BusinessEventValidationCodes. The precision rule uses
 * the short form, which has no code. The handlers come from TaxableLineValidation,
 * FinanceLineValidation and CommonBusinessRules.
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
    /// Entity Validation for SaleQuoteFinancialLine
    /// </summary>
    public class SaleQuoteFinancialLineRuleCollection : RuleCollection<ISaleQuoteFinancialLine>
    {
        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SaleQuoteFinancialLineRuleCollection"/> class.
        /// </summary>
        public SaleQuoteFinancialLineRuleCollection()
        {
                // This is a Failure on TaxCodeId. Its message names Import Duty and Input taxed as
                // the tax types rejected for deposits, and it carries the code
                // TaxTypeInvalidForBusinessEventMessage.
                this.Add(
                    new BusinessRule(
                        new BusinessRuleHandler(
                            TaxableLineValidation.ValidationTaxCodeType) /* Checks the tax type is valid for quote deposits */,
                        Severity.Failure,
                               PROPERTY_TAXCODEID,
                        "Import Duty and Input taxed are invalid tax types for deposits.",
                        RuleType.Default,
                        BusinessEventValidationCodes.TaxTypeInvalidForBusinessEventMessage));

                // This is a second Failure on TaxCodeId, so one tax code can produce both this
                // result and the tax-type result.
                this.Add(
                    new BusinessRule(
                        new BusinessRuleHandler(
                            FinanceLineValidation.ValidationLinkedAccountForTax) /* A linked account is required for certain tax codes */,
                        Severity.Failure,
                        PROPERTY_TAXCODEID,
                        "Linked account must be specified for tax collected.",
                        RuleType.Default,
                        BusinessEventValidationCodes.TaxCodeNeedsLinkedAccountMessage));
                // This is the only Warning in the collection: a non-income account is flagged on
                // AccountId, not rejected.
                this.Add(
                    new BusinessRule(
                        new BusinessRuleHandler(
                            FinanceLineValidation.ValidationIncomeOrOtherIncomeAccount) /* Is valid and allowed*/,
                        Severity.Warning,
                        PROPERTY_LINE_ACCOUNTID,
                        "The account used to allocate a sale is usually an income account.",
                        RuleType.Default,
                                       BusinessEventValidationCodes.NotIncomeOrOtherIncomeMessage));

                // DecimalPrecision is given no digit count in this call. Unlike the three rules
                // above, this rule carries no message code.
                this.Add(
                    new BusinessRule(
                        new BusinessRuleHandler(
                            CommonBusinessRules.DecimalPrecision
                            /*Checks the maximum decimal places allowed*/),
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
