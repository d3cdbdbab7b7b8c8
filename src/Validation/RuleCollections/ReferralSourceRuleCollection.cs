/*
 * Registers the rules for a referral source, all on its Description. The description must be
 * present, length-limited, unique, and free of leading and trailing spaces. One extra rule flags a
 * description that is used on sales, as a warning rather than an error.
 */
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
  public class ReferralSourceRuleCollection : RuleCollection<IReferralSource>
  {
    private const string PROPERTY_DESCRIPTION = "Description";

    public ReferralSourceRuleCollection()
    {       
      Add(new BusinessRule(CommonBusinessRules.StringRequired, Severity.Error, PROPERTY_DESCRIPTION, "Please enter a referral source."));      
      Add(new BusinessRule(CommonBusinessRules.StringMaxLength, Severity.Error, PROPERTY_DESCRIPTION, "Referral source description greater than 20 characters."));      
      Add(new BusinessRule(ReferralSourceValidation.ValidatedDescriptionIsUnique, Severity.Error, PROPERTY_DESCRIPTION, "The referral source is already in your list."));      
      // Leading and trailing spaces are two separate rules with separate messages, so each side is
      // reported on its own.
      Add(new BusinessRule(CommonBusinessRules.StringNoLeadingSpaces, Severity.Error, PROPERTY_DESCRIPTION, "A referral source cannot contain leading spaces."));      
      Add(new BusinessRule(CommonBusinessRules.StringNoTrailingSpaces, Severity.Error, PROPERTY_DESCRIPTION, "A referral source cannot contain trailing spaces."));      
      // This is the only Warning in this collection, and its message covers use on both sales and
      // purchases.
      Add(new BusinessRule(ReferralSourceValidation.ValidatedReferralSourceUsedOnSale, Severity.Warning, PROPERTY_DESCRIPTION, "The referral source is used on sales and purchases."));      
    }
  }
}
