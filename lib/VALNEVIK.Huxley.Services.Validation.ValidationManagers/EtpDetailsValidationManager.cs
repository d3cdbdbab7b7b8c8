/*
 * Builds the validation manager for IEtpDetails objects by adding one rule collection's rules to
 * the generic base at construction.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of EtpDetailsRuleCollection on IEtpDetails.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(IEtpDetails))]
    public class EtpDetailsValidationManager : ValidationManager<IEtpDetails>
    {
        /// <summary>
        /// The base constructor runs with companyFile first.
        /// </summary>
        public EtpDetailsValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // The collection takes no arguments and is built fresh for each instance.
            AddBusinessRules(new EtpDetailsRuleCollection().Rules);
        }
    }
}
