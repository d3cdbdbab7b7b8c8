/*
 * Registers the rules for a shipping method, all on its Description, matching the referral source
 * rules. The description must be present, length-limited, unique in the list, and without leading
 * or trailing spaces. Use on sales or purchases is reported as a warning.
 */
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
  public class ShippingMethodRuleCollection: RuleCollection<IShippingMethod>
  {
    private const string PROPERTY_DESCRIPTION = "Description";

    public ShippingMethodRuleCollection()
    {
      Add(new BusinessRule(CommonBusinessRules.StringRequired, Severity.Error, PROPERTY_DESCRIPTION, "Please enter a shipping method."));
      Add(new BusinessRule(CommonBusinessRules.StringMaxLength, Severity.Error, PROPERTY_DESCRIPTION, "Shipping Method description greater than 20 characters."));
      Add(new BusinessRule(ShippingMethodValidation.ValidateShippingMethodDescriptionIsUnique, Severity.Error, PROPERTY_DESCRIPTION, "The Shipping Method is already in your list."));
      // Leading and trailing spaces each have their own rule, so a value padded on both sides can
      // raise two errors.
      Add(new BusinessRule(CommonBusinessRules.StringNoLeadingSpaces, Severity.Error, PROPERTY_DESCRIPTION, "A shipping method cannot contain leading spaces."));
      Add(new BusinessRule(CommonBusinessRules.StringNoTrailingSpaces, Severity.Error, PROPERTY_DESCRIPTION, "A shipping method cannot contain trailing spaces."));
      // This rule uses Severity.Warning, unlike every other rule in this collection.
      Add(new BusinessRule(ShippingMethodValidation.ValidateShippingMethodUsedOnSaleOrPurchase, Severity.Warning, PROPERTY_DESCRIPTION, "Shipping method is used on sales or purchases."));
    }
  }
}
