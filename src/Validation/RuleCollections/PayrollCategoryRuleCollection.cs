/*
 * Registers the validation rules for a payroll category: text checks on the description, an
 * account id check, and, for each of the two STP category properties, a validity error plus a
 * change warning. The property names are static readonly fields resolved once per type by
 * ObjectDescriber.GetName from lambdas, so all instances share them. Each rule is added in the
 * constructor as a BusinessRule that pairs a handler, a severity, a property name and a message.
 */
namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    using VALNEVIK.Huxley.API.Core.Validation;
    using VALNEVIK.Huxley.API.Entities.PayrollAU;
    using VALNEVIK.Huxley.Services.Validation.Core;
    using VALNEVIK.Huxley.Services.Validation.EntityValidation;
    using VALNEVIK.Huxley.Utilities.Reflection;
    using VALNEVIK.Huxley.ValidationFramework;

    public class PayrollCategoryRuleCollection : RuleCollection<IPayrollCategory>
    {
        /// <summary>
        /// These are static, unlike the pay run collection's instance fields. The StpCategory and
        /// Stp2Category fields both pass the STPCategory enum as the type argument.
        /// </summary>
        private static readonly string PROPERTY_CATEGORY_DESCRIPTION = ObjectDescriber.GetName<IPayrollCategory, string>(e => e.Description);
        private static readonly string PROPERTY_CATEGORY_ACCOUNT = ObjectDescriber.GetName<IPayrollCategory, int?>(e => e.AccountId);
        private static readonly string PROPERTY_CATEGORY_STPCATEGORY = ObjectDescriber.GetName<IPayrollCategory, VALNEVIK.Huxley.API.Enums.STPCategory>(e => e.StpCategory);
        private static readonly string PROPERTY_CATEGORY_STP2CATEGORY = ObjectDescriber.GetName<IPayrollCategory, VALNEVIK.Huxley.API.Enums.STPCategory>(e => e.Stp2Category);
        public PayrollCategoryRuleCollection()
        {
            // Registered as a warning without allowSaveToContinue. Its message says only that the
            // STP category value changed.
            this.Add(new BusinessRule(
                handler: PayrollCategoryValidation.STPCategoryChangedToETP,
                severity: Severity.Warning,
                propertyName: PROPERTY_CATEGORY_STPCATEGORY,
                messageTemplate: "The STP category value has been changed"));

            // The description gets four rules: required, maximum length, no leading spaces and no
            // trailing spaces. The length limit is not passed in this call, and the message does
            // not name it.
            this.Add(new BusinessRule(
                handler: CommonBusinessRules.StringRequired,
                severity: Severity.Error,
                propertyName: PROPERTY_CATEGORY_DESCRIPTION,
                messageTemplate: "Category description may not be blank."));

            this.Add(new BusinessRule(
                handler: CommonBusinessRules.StringMaxLength,
                severity: Severity.Error,
                propertyName: PROPERTY_CATEGORY_DESCRIPTION,
                messageTemplate: "Maximum number of characters for description"));

            this.Add(new BusinessRule(
                handler: CommonBusinessRules.StringNoLeadingSpaces,
                severity: Severity.Error,
                propertyName: PROPERTY_CATEGORY_DESCRIPTION,
                messageTemplate: "Description cannot contain leading spaces."));

            this.Add(new BusinessRule(
                handler: CommonBusinessRules.StringNoTrailingSpaces,
                severity: Severity.Error,
                propertyName: PROPERTY_CATEGORY_DESCRIPTION,
                messageTemplate: "Description cannot contain trailing spaces."));

            // AccountId is a nullable int, so ValidAccountId decides whether null counts as
            // invalid.
            this.Add(new BusinessRule(
                handler: PayrollCategoryValidation.ValidAccountId,
                severity: Severity.Error,
                propertyName: PROPERTY_CATEGORY_ACCOUNT,
                messageTemplate: "Category Account is invalid."));


            this.Add(new BusinessRule(
               handler: PayrollCategoryValidation.ValidStpCategory,
               severity: Severity.Error,
               propertyName: PROPERTY_CATEGORY_STPCATEGORY,
               messageTemplate: "The STP category value is invalid"));

            // The STP2 pair mirrors the STP pair above, a change warning and an invalid-value
            // error, both reported against Stp2Category.
            this.Add(new BusinessRule(
               handler: PayrollCategoryValidation.Stp2CategoryChangedToETP,
               severity: Severity.Warning,
               propertyName: PROPERTY_CATEGORY_STP2CATEGORY,
               messageTemplate: "The STP2 category value has been changed"));

            this.Add(new BusinessRule(
               handler: PayrollCategoryValidation.ValidStp2Category,
               severity: Severity.Error,
               propertyName: PROPERTY_CATEGORY_STP2CATEGORY,
               messageTemplate: "The STP2 category value is invalid"));
        }
    }
}
