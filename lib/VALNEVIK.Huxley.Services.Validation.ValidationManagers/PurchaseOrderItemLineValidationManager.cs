/*
 * The attribute keys this manager to IPurchaseOrderItemLine. Its behaviour comes from
 * ValidationManager, loaded here with one rule set.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of PurchaseOrderItemLineRuleCollection on IPurchaseOrderItemLine.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(IPurchaseOrderItemLine))]
    public class PurchaseOrderItemLineValidationManager : ValidationManager<IPurchaseOrderItemLine>
    {
        /// <summary>
        /// The base constructor receives the company file first. The body then only adds rules.
        /// </summary>
        public PurchaseOrderItemLineValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // A fresh PurchaseOrderItemLineRuleCollection is made per instance and dropped once
            // its Rules have been handed to the base.
            AddBusinessRules(new PurchaseOrderItemLineRuleCollection().Rules);
        }
    }
}
