/*
 * Registers a single Failure rule for an ISaleQuoteFreightLineTemplate. It is the template
 * counterpart of the sale quote freight line rule, using
 * ValidationSaleQuoteFreightLineTemplateLinkAccount in FinanceLineValidation.
 */
namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    using VALNEVIK.Huxley.API.Business;
    using VALNEVIK.Huxley.API.Constants;
    using VALNEVIK.Huxley.API.Core.Validation;
    using VALNEVIK.Huxley.API.Entities;
    using VALNEVIK.Huxley.API.Repository;
    using VALNEVIK.Huxley.API.Services;
    using VALNEVIK.Huxley.API.Services.Tax;
    using VALNEVIK.Huxley.ValidationFramework;
    using VALNEVIK.Huxley.Services.Validation;
    using VALNEVIK.Huxley.Services.Validation.Core;
    using VALNEVIK.Huxley.Services.Validation.EntityValidation;
    using VALNEVIK.Huxley.ValidationFramework;


    /// <summary>
    /// Entity Validation for sale quote freight lines template.
    /// </summary>
    public class SaleQuoteFreightLineTemplateRuleCollection : RuleCollection<ISaleQuoteFreightLineTemplate>
    {
        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SaleQuoteFreightLineTemplateRuleCollection"/> class.
        /// </summary>
        public SaleQuoteFreightLineTemplateRuleCollection()
        {
            // The message is the same as the non-template freight rule. The code
            // TemplateIncomeAccountForFreightLinkedAccountReuiredMessage distinguishes the
            // template result, which is reported on AccountId.
            this.Add(
                new BusinessRule(
                    new BusinessRuleHandler(FinanceLineValidation.ValidationSaleQuoteFreightLineTemplateLinkAccount),
                    Severity.Failure,
                              PROPERTY_LINE_ACCOUNTID,
                    "Freight must use the Income Account for freight link account.",
                    RuleType.Default,
                              BusinessEventValidationCodes.TemplateIncomeAccountForFreightLinkedAccountReuiredMessage));
        }

        #endregion

        #region Constants



        /// <summary>
        /// The property_ line_ accountid.
        /// </summary>
        private const string PROPERTY_LINE_ACCOUNTID = "AccountId";

        #endregion
    }
}
