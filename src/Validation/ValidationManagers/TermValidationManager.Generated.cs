/*
 * Registers a validation manager for ITerm value objects. Its constructor passes the company file
 * to the base class and adds the rules of a new TermRuleCollection.
 */
namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
	using VALNEVIK.Huxley.API.Core;
	using VALNEVIK.Huxley.API.ValueObjects;
	using VALNEVIK.Huxley.Services.Validation.RuleCollections;
	using VALNEVIK.Huxley.ValidationFramework;

	[RegisterHuxleyValidationManager(typeof(ITerm))]
	public class TermValidationManager : ValidationManager<ITerm>
	{
		public TermValidationManager(ICompanyFile companyFile)
			: base(companyFile)
		{
			var rules = new TermRuleCollection();

			base.AddBusinessRules(rules.Rules);
		}
	}
}
