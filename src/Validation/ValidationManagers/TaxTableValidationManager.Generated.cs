/*
 * Registers a validation manager for ITaxTable entities from PayrollAU. On construction it adds
 * the rules of a new TaxTableRuleCollection to the base manager for the company file.
 */
namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
	using VALNEVIK.Huxley.API.Core;
	using VALNEVIK.Huxley.API.Entities.PayrollAU;
	using VALNEVIK.Huxley.Services.Validation.RuleCollections;
	using VALNEVIK.Huxley.ValidationFramework;

	[RegisterHuxleyValidationManager(typeof(ITaxTable))]
	public class TaxTableValidationManager : ValidationManager<ITaxTable>
	{
		public TaxTableValidationManager(ICompanyFile companyFile)
			: base(companyFile)
		{
			var rules = new TaxTableRuleCollection();

			base.AddBusinessRules(rules.Rules);
		}
	}
}
