/*
 * Rule callbacks for form template settings. Each casts to IFormTemplateSettings or
 * FormTemplateSettings, and on failure sets args.Result.Code and returns false. Several use
 * IFormTemplateSettingsService from args.Context to compare the incoming template with stored
 * ones: for name uniqueness, the stored editable flag and which template is the default. The rest
 * check the comma-separated business details list, the theme against a rule parameter, and the
 * header style against HeaderBusinessDetailsStyle.
 */
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Versions._1811;
using VALNEVIK.Huxley.API.Enums;
using VALNEVIK.Huxley.API.Forms;
using VALNEVIK.Huxley.API.Services.Forms;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.ValidationFramework;
using System;
using System.Collections.Generic;
using System.Linq;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    public static class FormTemplateSettingsValidation
    {
        /// <summary>
        /// Allowed entries for BusinessDetailsOptions, matched without regard to case after
        /// trimming.
        /// </summary>
        private static readonly List<string> BusinessDetailsOptions = new List<string>() {
            "TradingName", "BusinessName", "StreetAddress", "PhoneNumber", "Email", "Website", "ABN", "GSTNumber"
        };

        private static readonly char delimiter = ',';

        public static bool ValidationUniqueTemplateName(object businessObject, BusinessRuleArgs args)
        {
            var template = (IFormTemplateSettings)businessObject;
            if (template == null || template.TemplateName == null)
            {
                args.Result.Code = ValidationCodes.FormSettings_WrongTemplateName;
                return false;
            }

            var existingTemplateWithTheSameName = args.Context.GetService<IFormTemplateSettingsService>().GetTemplateSettingsByName(template.TemplateName);
            // A stored template with the same name and the same Id is the template being saved, so
            // an update that keeps its name passes.
            if (existingTemplateWithTheSameName != null && existingTemplateWithTheSameName.Id != template.Id)
            {
                args.Result.Code = ValidationCodes.FormSettings_DuplicateTemplateName;
                return false;
            }

            return true;
        }

        public static bool ValidationBusinessDetails(object businessObject, BusinessRuleArgs args)
        {
            var template = (IFormTemplateSettings)businessObject;
            if (!string.IsNullOrEmpty(template?.BusinessDetailsOptions))
            {
                // Every comma-separated entry must match. An empty entry, such as the trailing one
                // in 'Email,', trims to '' and fails the whole value.
                var options = template.BusinessDetailsOptions.Split(delimiter);
                foreach (var option in options)
                {
                    if (!BusinessDetailsOptions.Any(o => o.Equals(option.Trim(), StringComparison.InvariantCultureIgnoreCase)))
                    {
                        args.Result.Code = ValidationCodes.FormSettings_WrongBusinessDetailsOptions;
                        return false;
                    }
                }
            }
            return true;
        }

        public static bool ValidationTheme(object businessObject, BusinessRuleArgs args)
        {
            var template = (IFormTemplateSettings)businessObject;

            string theme = "";
            // The expected theme comes from the rule's single parameter. With zero or several
            // parameters it stays empty, so any non-empty theme fails.
            if (args.Rule.Parameters.Count() == 1)
            {
                theme = args.Rule.Parameters.ElementAt(0).Value;
            }

            if (template == null || template.Theme == null)
            {
                args.Result.Code = ValidationCodes.FormSettings_InvalidTheme;
                return false;
            }

            // This Equals call is ordinal and case-sensitive.
            if (!template.Theme.Equals(theme))
            {
                args.Result.Code = ValidationCodes.FormSettings_InvalidTheme;
                return false;
            }

            return true;
        }

        public static bool ValidationEssentialTemplateNotEditable(object businessObject, BusinessRuleArgs args)
        {
            var template = (IFormTemplateSettings)businessObject;

            var themesNotEditable = new List<string>() { ThemeType.Abstract, ThemeType.Baroque, ThemeType.Impressionist, ThemeType.Pasto, ThemeType.Renaissance };
            // A new template fails only if it uses one of the listed themes. An existing one also
            // fails when its stored version is not editable.
            if (template.IsNew)
            {
                if (themesNotEditable.Contains(template.Theme))
                {
                    args.Result.Code = ValidationCodes.FormSettings_TryingToChangeEssentialTemplate;
                    return false;
                }
                return true;
            }

            var oldTemplate = args.Context.GetService<IFormTemplateSettingsService>().GetItemById(template.Id);
            if (!oldTemplate.IsEditable || themesNotEditable.Contains(template.Theme))
            {
                args.Result.Code = ValidationCodes.FormSettings_TryingToChangeEssentialTemplate;
                return false;
            }

            return true;
        }

        public static bool ValidationDefaultTemplateSetting(object businessObject, BusinessRuleArgs args)
        {
            var template = (IFormTemplateSettings)businessObject;
            // A template marked default always passes. Otherwise a different template must already
            // be the stored default, so clearing the flag on the current default fails.
            if (template.IsDefault)
            {
                return true;
            }

            var defaultTemplate = args.Context.GetService<IFormTemplateSettingsService>().GetDefaultTemplateSettings();
            if (defaultTemplate == null || defaultTemplate.Id == template.Id)
            {
                args.Result.Code = ValidationCodes.FormSettings_DefaultTemplateMustExist;
                return false;
            }
            return true;
        }

        public static bool ValidationHeaderBusinessStyle(object businessObject, BusinessRuleArgs args)
        {
            // Objects that are not FormTemplateSettings are not checked and pass.
            if (!(businessObject is FormTemplateSettings template))
            {
                return true;
            }

            var headerBusinessStyle = template.HeaderBusinessStyle;
            // The style must be non-empty and must parse to HeaderBusinessDetailsStyle, ignoring
            // case.
            if (string.IsNullOrEmpty(headerBusinessStyle) || !System.Enum.TryParse(headerBusinessStyle, true, out HeaderBusinessDetailsStyle style))   //NOSONAR not used variable "style"
            {
                args.Result.Code = ValidationCodes.FormSettings_InvalidHeaderBusinessStyle;
                return false;
            }

            return true;
        }
    }
}
