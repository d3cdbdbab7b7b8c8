/*
 * Internal validation manager for IBASLinkOptions that loads rules from a
 * BASLinkOptionsRuleCollection when constructed.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    [RegisterHuxleyValidationManager(typeof(IBASLinkOptions))]
    internal class BASLinkOptionsValidationManager : ValidationManager<IBASLinkOptions>
    {
        /// <summary>
        /// The class is internal but this constructor is public, so Type.GetConstructors still
        /// finds it for the factory.
        /// </summary>
        public BASLinkOptionsValidationManager(ICompanyFile companyFile) : base(companyFile)
        {
            var ruleCollection = new BASLinkOptionsRuleCollection();
            this.AddBusinessRules(ruleCollection.Rules);
        }
    }
}
