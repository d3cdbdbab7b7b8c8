/*
 * Declares the rule collection for purchase-order header line templates. Its constructor adds no
 * rules, so this class contributes no checks of its own.
 */
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using VALNEVIK.Huxley.Services.Validation.Resources;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.ValidationFramework.CommonRules;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    public class PurchaseOrderHeaderLineTemplateRuleCollection : RuleCollection<IPurchaseOrderHeaderLineTemplate>
    {
        private const string PROPERTY_PurchaseOrderHeaderLineTemplate_NUMBER = "Identifier";

        /// <summary>
        /// Empty constructor: no rules are added for IPurchaseOrderHeaderLineTemplate.
        /// </summary>
        public PurchaseOrderHeaderLineTemplateRuleCollection()
        {
        }
    }
}
