/*
 * Builds the validation rule set for ICreateFromTemplateAction. The constructor adds four
 * BusinessRule entries, and each one pairs a check with Severity.Error, the property name it is
 * reported against, and a message. One check comes from the shared CommonBusinessRules and three
 * come from CreateFromTemplateActionValidation.
 */
using System;
using System.Linq.Expressions;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.API.Core.Validation;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    public class CreateFromTemplateActionRuleCollection : RuleCollection<ICreateFromTemplateAction>
    {
        #region Rule Collection property names
        /// <summary>
        /// These property names are plain string literals, so the compiler will not flag a renamed
        /// property on ICreateFromTemplateAction. The collections further on that use
        /// ObjectDescriber.GetName lambdas do not have this gap.
        /// </summary>
        private const string PROPERTY_CUSTOM_NUMBER = "CustomNumber";
        private const string PROPERTY_NOTIFY_USER_ID = "NotifyUserId";
        private const string PROPERTY_TEMPLATE_ID = "TemplateId";
        #endregion

        #region .ctor

        /// <summary>
        /// No length is passed to StringMaxLength here, so the 8 in the first message is only text.
        /// Two rules target CustomNumber, and the required check is
        /// CreateFromTemplateActionValidation.StringRequired, not the CommonBusinessRules version
        /// used elsewhere.
        /// </summary>
        public CreateFromTemplateActionRuleCollection()
        {
            // Max length check
            this.Add(new BusinessRule(
                CommonBusinessRules.StringMaxLength, Severity.Error,
                PROPERTY_CUSTOM_NUMBER,
                "CustomNumber must not more than 8 characters."));

            // CustomNumber is not empty if UseCustomNumber is TRUE.
            this.Add(new BusinessRule(
                CreateFromTemplateActionValidation.StringRequired, Severity.Error,
                PROPERTY_CUSTOM_NUMBER,
                "CustomNumber should not be blank if UseCustomNumber is TRUE."));

            // NotifyUserId is valid when UseNotification is TRUE
            this.Add(new BusinessRule(
                CreateFromTemplateActionValidation.NotifyUserIdIsValid, Severity.Error,
                PROPERTY_NOTIFY_USER_ID,
                "Action must have valid NotifyUserId."));

            // TemplateId is valid when it is not empty
            this.Add(new BusinessRule(
                CreateFromTemplateActionValidation.TemplateIdIsValid, Severity.Error,
                PROPERTY_TEMPLATE_ID,
                "Action must have valid TemplateId."));
        }

        #endregion
    }
}
