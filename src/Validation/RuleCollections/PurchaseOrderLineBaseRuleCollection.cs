/*
 * Declares the rule collection for the purchase-order line base type. Its constructor adds no
 * rules, so this class contributes no checks of its own.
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
    public class PurchaseOrderLineBaseRuleCollection : RuleCollection<IPurchaseOrderLineBase>
    {
        private const string PROPERTY_PurchaseOrderLineBase_NUMBER = "Identifier";

        /// <summary>
        /// Empty constructor: no Add calls are made for IPurchaseOrderLineBase.
        /// </summary>
        public PurchaseOrderLineBaseRuleCollection()
        {
        }
    }
}
