/*
 * Registers the error checks for a custom field. Its Name must be present, within a maximum length
 * and not already in use, and its FieldIndex must not duplicate another field's.
 */
using System.Linq.Expressions;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using VALNEVIK.Huxley.Utilities.Reflection;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
  public class CustomFieldRuleCollection : RuleCollection<ICustomField>
  {   
    private const string PROPERTY_FIELDINDEX = "FieldIndex";
    private const string PROPERTY_NAME = "Name";

    public CustomFieldRuleCollection()
    {
        Add(new BusinessRule(CommonBusinessRules.StringRequired, Severity.Error, PROPERTY_NAME, "Custom Field Name cannot be blank"));
        Add(new BusinessRule(CommonBusinessRules.StringMaxLength, Severity.Error, PROPERTY_NAME, "Custom Field Name of characters can be 30"));
        // The duplicate check is attached to FieldIndex rather than Name, so its error is reported
        // against the index property.
        Add(new BusinessRule(CustomFieldValidation.DuplicateCustomFieldTest, Severity.Error, PROPERTY_FIELDINDEX, "Duplicate Custom field"));
        Add(new BusinessRule(CustomFieldValidation.NameInUseCustomFieldTest, Severity.Error, PROPERTY_NAME, "Already in Use"));
    }
  }
}
