/*
 * Declares the rule collection for purchase-order lines. Its constructor adds no rules, so this
 * class contributes no checks of its own.
 */
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using VALNEVIK.Huxley.Services.Validation.Resources;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.ValidationFramework.CommonRules;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    public class PurchaseOrderLineRuleCollection : RuleCollection<IPurchaseOrderLine>
    {
        private const string PROPERTY_PurchaseOrderLine_NUMBER = "Identifier";

        /// <summary>
        /// Empty constructor: no rules are added for IPurchaseOrderLine here.
        /// </summary>
        public PurchaseOrderLineRuleCollection()
        {
        }
    }
}
