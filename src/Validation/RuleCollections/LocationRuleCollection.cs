/*
 * Registers the validation rules for a location by adding seven rules to the inherited
 * RuleCollection in its constructor. Each rule pairs a check with Fatal severity, the name of the
 * property it applies to, the message to show and the Client rule type.
 */
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.ValidationFramework;


namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
	public class LocationRuleCollection : RuleCollection<ILocation>
	{
    /// <summary>
    /// These property names are plain string literals, so renaming a property on ILocation does not
    /// update them; they have to be kept in step by hand.
    /// </summary>
    const string PROPERTY_LOCATIONID = "Identifier";
    const string PROPERTY_LOCATIONNAME = "Name";
    const string PROPERTY_NOTES = "Notes";

		public LocationRuleCollection()
		{
      Add(new BusinessRule(CommonBusinessRules.StringRequired, Severity.Fatal, PROPERTY_LOCATIONID, "Location ID field cannot be blank", RuleType.Client));

      Add(new BusinessRule(CommonBusinessRules.StringMaxLength, Severity.Fatal, PROPERTY_LOCATIONID, "Maximum number of characters can be 10", RuleType.Client));

      // Unlike the neighbouring checks, which all come from CommonBusinessRules, this one is a
      // location-specific check taken from EntityValidation.
      Add(new BusinessRule(EntityValidation.LocationValidation.ValidateLocationID, Severity.Fatal, PROPERTY_LOCATIONID, "That Location ID is already in use", RuleType.Client));

      Add(new BusinessRule(CommonBusinessRules.StringNoLeadingSpaces, Severity.Fatal, PROPERTY_LOCATIONID, "Location ID field cannot contain leading spaces.", RuleType.Client));
      Add(new BusinessRule(CommonBusinessRules.StringNoTrailingSpaces, Severity.Fatal, PROPERTY_LOCATIONID, "Location ID field cannot contain trailing spaces.", RuleType.Client));

      Add(new BusinessRule(CommonBusinessRules.StringMaxLength, Severity.Fatal, PROPERTY_LOCATIONNAME, "Maximum number of characters can be 30", RuleType.Client));

      Add(new BusinessRule(CommonBusinessRules.StringMaxLength, Severity.Fatal, PROPERTY_NOTES, "Maximum number of characters can be 255", RuleType.Client));
		}
	}
}
