/*
 * Validation manager for IFormTemplateSettings, tagged for that type, that adds the rules of a
 * FormTemplateSettingsRuleCollection at construction.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Forms;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    [RegisterHuxleyValidationManager(typeof(IFormTemplateSettings))]
    public class FormTemplateSettingsValidationManager : ValidationManager<IFormTemplateSettings>
    {
        /// <summary>
        /// Takes just the company file, the one constructor shape the factory supports generically.
        /// </summary>
        public FormTemplateSettingsValidationManager(ICompanyFile companyFile) : base(companyFile)
        {
            var ruleCollection = new FormTemplateSettingsRuleCollection();
            this.AddBusinessRules(ruleCollection.Rules);
        }
    }
}
