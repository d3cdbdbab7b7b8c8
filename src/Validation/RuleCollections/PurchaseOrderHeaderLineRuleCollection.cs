/*
 * Declares the rule collection for purchase-order header lines. Its constructor adds no rules, so
 * this class contributes no checks of its own.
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
    public class PurchaseOrderHeaderLineRuleCollection : RuleCollection<IPurchaseOrderHeaderLine>
    {
        private const string PROPERTY_PurchaseOrderHeaderLine_NUMBER = "Identifier";

        /// <summary>
        /// No Add calls are made here, so the constant above is not attached to any rule in this
        /// class.
        /// </summary>
        public PurchaseOrderHeaderLineRuleCollection()
        {
        }
    }
}
