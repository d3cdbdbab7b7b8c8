/*
 * Registers six error-severity rules for IFormTemplateSettings, one per property, all taken from
 * FormTemplateSettingsValidation. The checks are named for a unique template name, an existing
 * business-details option, an existing theme, essential templates not being editable, a default
 * template setting, and the header business style. Each rule carries the property-name string its
 * message is reported against.
 */
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Forms;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    public class FormTemplateSettingsRuleCollection : RuleCollection<IFormTemplateSettings>
    {
        /// <summary>
        /// These strings, not the constant names, are the keys errors are reported under.
        /// BusinessDetailsOptions, for instance, is plural though its constant is not.
        /// </summary>
        private const string PROPERTY_TEMPLATENAME = "TemplateName";
        private const string PROPERTY_BUSINESSDETAILSOPTION = "BusinessDetailsOptions";
        private const string PROPERTY_THEME = "Theme";
        private const string PROPERTY_ISEDITABLE = "IsEditable";
        private const string PROPERTY_ISDEFAULT = "IsDefault";
        private const string PROPERTY_HEADERBUSINESSSTYLE = "HeaderBusinessStyle";

        public FormTemplateSettingsRuleCollection()
        {
            Add(new BusinessRule(
                    FormTemplateSettingsValidation.ValidationUniqueTemplateName,
                    Severity.Error,
                    PROPERTY_TEMPLATENAME,
                    "Template name must be unique.",
                    VALNEVIK.Huxley.API.Core.Validation.RuleType.Validation));

            Add(new BusinessRule(
                    FormTemplateSettingsValidation.ValidationBusinessDetails,
                    Severity.Error,
                    PROPERTY_BUSINESSDETAILSOPTION,
                    "Business details option does not exist.",
                    VALNEVIK.Huxley.API.Core.Validation.RuleType.Validation));

            Add(new BusinessRule(
                    FormTemplateSettingsValidation.ValidationTheme,
                    Severity.Error,
                    PROPERTY_THEME,
                    "Theme does not exist.",
                    VALNEVIK.Huxley.API.Core.Validation.RuleType.Validation));

            // This rule is reported against IsEditable, so a rejected edit surfaces on that flag
            // rather than on the template name.
            Add(new BusinessRule(
                    FormTemplateSettingsValidation.ValidationEssentialTemplateNotEditable,
                    Severity.Error,
                    PROPERTY_ISEDITABLE,
                    "Template is not editable.",
                    VALNEVIK.Huxley.API.Core.Validation.RuleType.Validation));

            // Reported against IsDefault, although the message describes a condition across
            // templates rather than on this single value.
            Add(new BusinessRule(
                    FormTemplateSettingsValidation.ValidationDefaultTemplateSetting,
                    Severity.Error,
                    PROPERTY_ISDEFAULT,
                    "Atleast one template should be marked as default.",
                    VALNEVIK.Huxley.API.Core.Validation.RuleType.Validation));
            
            Add(new BusinessRule(
                    FormTemplateSettingsValidation.ValidationHeaderBusinessStyle,
                    Severity.Error,
                    PROPERTY_HEADERBUSINESSSTYLE,
                    "Invalid header business style.",
                    VALNEVIK.Huxley.API.Core.Validation.RuleType.Validation));
        }
    }
}
