/*
 * Registers the error rules for one value in a custom list. The Value must be present,
 * length-limited and not already used, and CustomListId must refer to an existing list.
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
  public class CustomListValueRuleCollection : RuleCollection<ICustomListValue>
  {   
    private const string PROPERTY_VALUE = "Value";
    private const string PROPERTY_CUSTOMLISTID = "CustomListId";
    
    public CustomListValueRuleCollection()
    {
      Add(new BusinessRule(CommonBusinessRules.StringRequired, Severity.Error, PROPERTY_VALUE, "Custom List Name may not be blank."));
      Add(new BusinessRule(CommonBusinessRules.StringMaxLength, Severity.Error, PROPERTY_VALUE,"Custom list value maximum characters is 30."));
      // Only the duplicate test and the list-existence test are specific to this entity; the first
      // two come from CommonBusinessRules, which the other collections also use.
      Add(new BusinessRule(CustomListValueValidation.DuplicateCustomListValuesTest, Severity.Error, PROPERTY_VALUE, "Value in use."));
      Add(new BusinessRule(CustomListValueValidation.ValidationCustomListIDExists,Severity.Error ,PROPERTY_CUSTOMLISTID ,"Invalid custom list."));
    }
  }
}
