/*
 * Internal validation manager for IFormPaymentSettings whose rules come from a new
 * FormPaymentSettingsRuleCollection.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Forms;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    [RegisterHuxleyValidationManager(typeof(IFormPaymentSettings))]
    internal class FormPaymentSettingsValidationManager : ValidationManager<IFormPaymentSettings>
    {
        /// <summary>
        /// This is a public constructor on an internal class, which Type.GetConstructors still
        /// returns, so the factory can create the manager by reflection.
        /// </summary>
        public FormPaymentSettingsValidationManager(ICompanyFile companyFile) : base(companyFile)
        {
            var ruleCollection = new FormPaymentSettingsRuleCollection();
            this.AddBusinessRules(ruleCollection.Rules);
        }
    }
}
