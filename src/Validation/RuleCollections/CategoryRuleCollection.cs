/*
 * Builds the validation rule set for category entities by adding rules to the base collection in
 * the constructor. Each rule pairs a check with Error severity, the name of the property it
 * targets and a message. The Identifier gets required, length and no-leading-or-trailing-space
 * checks plus a check that the number does not already exist, while Name and Description get only
 * length checks.
 */
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    public class CategoryRuleCollection : RuleCollection<ICategory>
    {
        /// <summary>
        /// Rules keyed with this constant target the property named Identifier, which the messages
        /// call both Category ID and Category Number.
        /// </summary>
        private const string PROPERTY_CATEGORY_NUMBER = "Identifier";
        private const string PROPERTY_CATEGORY_NAME = "Name";
        private const string PROPERTY_CATEGORY_DESCRIPTION = "Description";

        public CategoryRuleCollection()
        {
            Add(new BusinessRule(CommonBusinessRules.StringRequired,Huxley.API.Core.Validation.Severity.Error, PROPERTY_CATEGORY_NUMBER,"Category ID may not be blank."));
            Add(new BusinessRule(CommonBusinessRules.StringMaxLength, Huxley.API.Core.Validation.Severity.Error, PROPERTY_CATEGORY_NUMBER, "Maximum number of characters for Category Number"));
            Add(new BusinessRule(CommonBusinessRules.StringNoLeadingSpaces, Huxley.API.Core.Validation.Severity.Error, PROPERTY_CATEGORY_NUMBER, "Category ID cannot contain leading spaces."));
            Add(new BusinessRule(CommonBusinessRules.StringNoTrailingSpaces, Huxley.API.Core.Validation.Severity.Error, PROPERTY_CATEGORY_NUMBER, "Category ID cannot contain trailing spaces."));
            Add(new BusinessRule(CommonBusinessRules.StringMaxLength, Huxley.API.Core.Validation.Severity.Error, PROPERTY_CATEGORY_NAME, "Maximum number of characters for Category Name"));
            Add(new BusinessRule(CommonBusinessRules.StringMaxLength, Huxley.API.Core.Validation.Severity.Error, PROPERTY_CATEGORY_DESCRIPTION, "Maximum number of characters Category Description"));
            // The existence check is added after the Identifier format checks, so it sits last in
            // the collection's order.
            Add(new BusinessRule(CategoryValidation.ValidationCategoryNumberExists, Huxley.API.Core.Validation.Severity.Error, PROPERTY_CATEGORY_NUMBER, "Category Number already exists."));
        }
    }
}
