using Huxley.Core.Entities.Extensions;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    using Huxley.Core;

    using VALNEVIK.Huxley.API.Business;
    using VALNEVIK.Huxley.API.Constants;
    using VALNEVIK.Huxley.API.Core.Validation;
    using VALNEVIK.Huxley.API.Entities;
    using VALNEVIK.Huxley.API.Entities.Lines;
    using VALNEVIK.Huxley.API.Repository;
    using VALNEVIK.Huxley.API.Services;
    using VALNEVIK.Huxley.API.Services.Currency;
    using VALNEVIK.Huxley.API.Services.Tax;
    using VALNEVIK.Huxley.ValidationFramework;
    using VALNEVIK.Huxley.Services.Validation;
    using VALNEVIK.Huxley.Services.Validation.Core;
    using VALNEVIK.Huxley.Services.Validation.EntityValidation;
    using VALNEVIK.Huxley.ValidationFramework;

    /// <summary>
    /// Entity Validation for SaleQuoteLine
    /// </summary>
    public class SaleQuoteLineTemplateRuleCollection : RuleCollection<ISaleQuoteLineTemplate>
    {
        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SaleQuoteLineTemplateRuleCollection"/> class.
        /// </summary>
        public SaleQuoteLineTemplateRuleCollection()
        {
        }

        #endregion

        #region Constants

        /// <summary>
        /// The property_ salequotelinetemplate_ number
        /// </summary>
        private const string PROPERTY_SaleQuoteLineTemplate_NUMBER = "Identifier";
        #endregion
    }
}
