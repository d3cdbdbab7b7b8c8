/*
 * Registers the error rules for a user's UserName. The name must be present, within a maximum
 * length and not already taken, and, per the last rule's message, it cannot be edited.
 */
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.ServiceModel;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using System.Linq.Expressions;
using VALNEVIK.Huxley.Utilities.Reflection; 

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
  public class UserRuleCollection: RuleCollection<IUser>
  {
    private const string PROPERTY_USER_NAME = "UserName";

    public UserRuleCollection()
    {
      Add(new BusinessRule(CommonBusinessRules.StringRequired, Severity.Error, PROPERTY_USER_NAME, "User name may not be blank."));
      Add(new BusinessRule(CommonBusinessRules.StringMaxLength, Severity.Error, PROPERTY_USER_NAME, "User name Max length rule"));
      // Two UserValidation checks go beyond the common string rules: one rejects a name that
      // already exists, and the other rejects an edit of the name.
      Add(new BusinessRule(UserValidation.ValidationUserNameExists, Severity.Error, PROPERTY_USER_NAME, "User name already exists"));
      Add(new BusinessRule(UserValidation.ValidationUserNameEdit, Severity.Error, PROPERTY_USER_NAME, "User name can not be edited")); 
    }
  }
}
