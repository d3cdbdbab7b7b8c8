/*
 * Validation for IPayLiabilityEventTaxLine is the base ValidationManager with one rule
 * collection's rules added at construction. The attribute and the generic argument both name this
 * interface.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of PayLiabilityEventTaxLineRuleCollection on IPayLiabilityEventTaxLine.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(IPayLiabilityEventTaxLine))]
    public class PayLiabilityEventTaxLineValidationManager : ValidationManager<IPayLiabilityEventTaxLine>
    {
        /// <summary>
        /// The base class gets the company file before this body runs, so rules are added to an
        /// already built manager.
        /// </summary>
        public PayLiabilityEventTaxLineValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // Built with a parameterless collection, so every instance loads an identical set of
            // rules.
            AddBusinessRules(new PayLiabilityEventTaxLineRuleCollection().Rules);
        }
    }
}
