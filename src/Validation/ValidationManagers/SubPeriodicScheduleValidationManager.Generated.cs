/*
 * Registers the validation manager for ISubPeriodicSchedule entities. Its constructor gives the
 * company file to the base class and adds the rules of a new SubPeriodicScheduleRuleCollection.
 */
namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
	using VALNEVIK.Huxley.API.Core;
	using VALNEVIK.Huxley.API.Entities;
	using VALNEVIK.Huxley.Services.Validation.RuleCollections;
	using VALNEVIK.Huxley.ValidationFramework;

	[RegisterHuxleyValidationManager(typeof(ISubPeriodicSchedule))]
	public class SubPeriodicScheduleValidationManager : ValidationManager<ISubPeriodicSchedule>
	{
		public SubPeriodicScheduleValidationManager(ICompanyFile companyFile)
			: base(companyFile)
		{
			var rules = new SubPeriodicScheduleRuleCollection();

			base.AddBusinessRules(rules.Rules);
		}
	}
}
