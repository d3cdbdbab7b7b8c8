/*
 * Validates finance tax code lines; the registration attribute and the generic base both use
 * IFinanceTaxCodeLine, and the rules are loaded once while the manager is constructed.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.BusinessLayer.API;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of FinanceTaxCodeLineRuleCollection on IFinanceTaxCodeLine.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(IFinanceTaxCodeLine))]
    public class FinanceTaxCodeLineValidationManager : ValidationManager<IFinanceTaxCodeLine>
    {
        /// <summary>
        /// companyFile is handed to the base class, whose constructor has already run before the
        /// rules are added.
        /// </summary>
        public FinanceTaxCodeLineValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // A fresh FinanceTaxCodeLineRuleCollection is built with no arguments, so the company
            // file has no effect on which rules it yields; only its Rules are passed on.
            AddBusinessRules(new FinanceTaxCodeLineRuleCollection().Rules);
        }
    }
}
