/*
 * Registers the error rules for a custom list in the same shape as the custom field rules. Name
 * must be present, length-limited and not in use, and ListIndex must not be duplicated.
 */
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
  public class CustomListRuleCollection : RuleCollection<ICustomList>
  {
    /// <summary>
    /// These are plain literals, not lambdas, so the compiler does not check them against
    /// ICustomList's properties.
    /// </summary>
    private const string PROPERTY_NAME = "Name";
    private const string PROPERTY_LISTINDEX = "ListIndex";

    public CustomListRuleCollection()
    {
        Add(new BusinessRule(CommonBusinessRules.StringRequired, Severity.Error, PROPERTY_NAME, "Custom List Name cannot be blank"));
        Add(new BusinessRule(CommonBusinessRules.StringMaxLength, Severity.Error, PROPERTY_NAME, "Custom list name maximum characters is 30"));
        // Duplicates are reported on ListIndex, while the other checks are reported on Name.
        Add(new BusinessRule(CustomListValidation.DuplicateCustomListTest, Severity.Error, PROPERTY_LISTINDEX, "Duplicate Custom list"));
        Add(new BusinessRule(CustomListValidation.NameInUseCustomListTest, Severity.Error, PROPERTY_NAME, "Already in Use"));
    }
  }
}
