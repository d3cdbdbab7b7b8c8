/*
 * Sets up a ValidationManager for ICompany, giving the company file to the base class and then
 * adding the Rules of a new rule collection.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of CompanyRuleCollection on ICompany.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(ICompany))]
    public class CompanyValidationManager : ValidationManager<ICompany>
    {
        /// <summary>
        /// The base constructor receives the company file before this body runs.
        /// </summary>
        public CompanyValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // Rules come from a collection created only for this instance, added once.
            AddBusinessRules(new CompanyRuleCollection().Rules);
        }
    }
}
