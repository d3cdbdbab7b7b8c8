/*
 * Registers a validation manager for IUserPreferences entities. On construction it hands the base
 * manager the rules of a new UserPreferencesRuleCollection for the given company file.
 */
namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
	using VALNEVIK.Huxley.API.Core;
	using VALNEVIK.Huxley.API.Entities;
	using VALNEVIK.Huxley.Services.Validation.RuleCollections;
	using VALNEVIK.Huxley.ValidationFramework;

	[RegisterHuxleyValidationManager(typeof(IUserPreferences))]
	public class UserPreferencesValidationManager : ValidationManager<IUserPreferences>
	{
		public UserPreferencesValidationManager(ICompanyFile companyFile)
			: base(companyFile)
		{
			var rules = new UserPreferencesRuleCollection();

			base.AddBusinessRules(rules.Rules);
		}
	}
}
