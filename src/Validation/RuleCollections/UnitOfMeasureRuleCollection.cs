/*
 * Registers five error-severity rules for IUnitOfMeasure, all against its Name: required, a
 * maximum length, uniqueness, and no leading or trailing spaces. Only the uniqueness check comes
 * from UnitOfMeasureValidation; the rest are shared checks from CommonBusinessRules.
 */
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    public class UnitOfMeasureRuleCollection : RuleCollection<IUnitOfMeasure>
    {
        /// <summary>
        /// Every rule below shares this key, so all failures for a unit of measure are reported
        /// under Name.
        /// </summary>
        private const string PROPERTY_UNITOFMEASURE_NAME = "Name";

        public UnitOfMeasureRuleCollection()
        {
            Add(new BusinessRule(
                CommonBusinessRules.StringRequired,
                Severity.Error, 
                PROPERTY_UNITOFMEASURE_NAME, 
                "Please enter a unit of measure.", 
                Huxley.API.Core.Validation.RuleType.Validation));

            // The limit of 5 is stated only in the message, matching the UnitOfMeasure limit
            // quoted in the sale-line collection.
            Add(new BusinessRule(
                CommonBusinessRules.StringMaxLength, 
                Severity.Error, 
                PROPERTY_UNITOFMEASURE_NAME, 
                "Unit of measure greater than 5 characters.", 
                Huxley.API.Core.Validation.RuleType.Validation));

            Add(new BusinessRule(
                UnitOfMeasureValidation.ValidateUnitOfMeasureNameIsUnique,
                Severity.Error, 
                PROPERTY_UNITOFMEASURE_NAME, 
                "The unit of measure is already in your list.", 
                Huxley.API.Core.Validation.RuleType.Validation));
          
            // Leading and trailing spaces are checked by separate rules with their own messages
            // rather than by one combined check.
            Add(new BusinessRule(
                CommonBusinessRules.StringNoLeadingSpaces,
                Severity.Error, 
                PROPERTY_UNITOFMEASURE_NAME, 
                "A unit of measure cannot contain leading spaces.",
                Huxley.API.Core.Validation.RuleType.Validation));

            Add(new BusinessRule(
                CommonBusinessRules.StringNoTrailingSpaces,
                Severity.Error, 
                PROPERTY_UNITOFMEASURE_NAME, 
                "A unit of measure cannot contain trailing spaces.", 
                Huxley.API.Core.Validation.RuleType.Validation));
        }
    }
}
