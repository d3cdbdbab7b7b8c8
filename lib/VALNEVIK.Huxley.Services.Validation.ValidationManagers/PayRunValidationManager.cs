/*
 * A manager for IPayRun whose single task is loading one rule collection into the inherited
 * ValidationManager. The attribute and generic argument name the same interface.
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
    /// Runs the rules of PayRunRuleCollection on IPayRun.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(IPayRun))]
    public class PayRunValidationManager : ValidationManager<IPayRun>
    {
        /// <summary>
        /// Takes a company file and hands it to the base constructor.
        /// </summary>
        public PayRunValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // Rules from a newly created collection are added once, before construction ends.
            AddBusinessRules(new PayRunRuleCollection().Rules);
        }
    }
}
