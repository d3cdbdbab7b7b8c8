/*
 * Defines validation for IEmploymentClassification, where all five Severity.Error rules target
 * Description. They check that it is present, within maximum length, unique through
 * EmploymentClassificationValidation, and free of leading or trailing spaces.
 */
using System.Linq.Expressions;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.Utilities.Reflection;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    public class EmploymentClassificationRuleCollection : RuleCollection<IEmploymentClassification>
    {
        #region Properties

        /// <summary>
        /// The name is resolved from a lambda over Description rather than a string literal, so a
        /// rename goes through the compiler. Because the field is static readonly, it is set before
        /// any instance constructor runs.
        /// </summary>
        private static readonly string PROPERTY_DESCRIPTION = ObjectDescriber.GetName<IEmploymentClassification, string>(e => e.Description);

        #endregion

        #region .ctor

        /// <summary>
        /// Only ValidateNameUnique comes from the entity-specific validation class, and the other
        /// four checks are shared CommonBusinessRules. StringMaxLength receives no limit in this
        /// call.
        /// </summary>
        public EmploymentClassificationRuleCollection()
        {
            //Required
            this.Add(new BusinessRule(CommonBusinessRules.StringRequired, Severity.Error, PROPERTY_DESCRIPTION, "Description may not be blank."));
            //Maximum length
            this.Add(new BusinessRule(CommonBusinessRules.StringMaxLength, Severity.Error, PROPERTY_DESCRIPTION, "Maximum number of characters for description"));
            //Unique
            this.Add(new BusinessRule(EmploymentClassificationValidation.ValidateNameUnique, Severity.Error, PROPERTY_DESCRIPTION, "Employment Classification is already in use"));
            //Leading spaces check
            this.Add(new BusinessRule(CommonBusinessRules.StringNoLeadingSpaces, Severity.Error, PROPERTY_DESCRIPTION, "Description cannot contain leading spaces."));
            //Trailing spaces check
            this.Add(new BusinessRule(CommonBusinessRules.StringNoTrailingSpaces, Severity.Error, PROPERTY_DESCRIPTION, "Description cannot contain trailing spaces."));
        }

        #endregion
    }
}
