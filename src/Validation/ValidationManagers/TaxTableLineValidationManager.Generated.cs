/*
 * Validation manager registered for ITaxTableLine entities from PayrollAU. Its constructor builds
 * a TaxTableLineRuleCollection and hands its rules to the base manager.
 */
namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
	using VALNEVIK.Huxley.API.Core;
	using VALNEVIK.Huxley.API.Entities.PayrollAU;
	using VALNEVIK.Huxley.Services.Validation.RuleCollections;
	using VALNEVIK.Huxley.ValidationFramework;

	[RegisterHuxleyValidationManager(typeof(ITaxTableLine))]
	public class TaxTableLineValidationManager : ValidationManager<ITaxTableLine>
	{
		public TaxTableLineValidationManager(ICompanyFile companyFile)
			: base(companyFile)
		{
			var rules = new TaxTableLineRuleCollection();

			base.AddBusinessRules(rules.Rules);
		}
	}
}
