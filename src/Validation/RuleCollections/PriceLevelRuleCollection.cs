/*
 * Registers the error rules for a price level in the same pattern as custom fields and lists. Name
 * must be present, length-limited and not in use, and duplicate detection is reported on Index.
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
  public class PriceLevelRuleCollection : RuleCollection<IPriceLevel>
  {    
    private const string PROPERTY_NAME = "Name";
    private const string PROPERTY_INDEX = "Index";

    public PriceLevelRuleCollection()
    {
      Add(new BusinessRule(CommonBusinessRules.StringRequired, Severity.Error, PROPERTY_NAME, "Price Level Name cannot be blank"));
      Add(new BusinessRule(CommonBusinessRules.StringMaxLength, Severity.Error, PROPERTY_NAME, "Price Level Name maximum characters is 30"));
      // The duplicate test is keyed to Index and the name-in-use test to Name, so the two failures
      // surface on different properties.
      Add(new BusinessRule(PriceLevelValidation.DuplicatePriceLevelTest, Severity.Error, PROPERTY_INDEX, "Duplicate Price Level"));
      Add(new BusinessRule(PriceLevelValidation.NameInUsePriceLevelTest, Severity.Error, PROPERTY_NAME, "Already in Use"));
    }
    
  }
}
