/*
 * Registers a single Failure rule for an ISaleQuoteFreightLine. Through a FinanceLineValidation
 * handler, it checks the line's account against the income account linked for freight, as its
 * message states.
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
    /// Entity Validation for sale quote freight lines.
    /// </summary>
    public class SaleQuoteFreightLineRuleCollection : RuleCollection<ISaleQuoteFreightLine>
    {
        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SaleQuoteFreightLineRuleCollection"/> class.
        /// </summary>
        public SaleQuoteFreightLineRuleCollection()
        {
            // This rule is reported on AccountId with RuleType.Default and the code
            // IncomeAccountForFreightLinkedAccountReuiredMessage. The template collection uses a
            // separate handler and a Template-prefixed code with the same message.
            this.Add(
                new BusinessRule(
                    new BusinessRuleHandler(FinanceLineValidation.ValidationSaleQuoteFreightLineLinkedAccount),
                    Severity.Failure,
                               PROPERTY_LINE_ACCOUNTID,
                    "Freight must use the Income Account for freight link account.",
                    RuleType.Default,
                              BusinessEventValidationCodes.IncomeAccountForFreightLinkedAccountReuiredMessage));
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
