/*
 * Registers the validation manager for ITaxPayrollCategory entities from the PayrollAU namespace.
 * The constructor loads the rules of a new TaxPayrollCategoryRuleCollection into the base manager
 * for the company file.
 */
namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
	using VALNEVIK.Huxley.API.Core;
	using VALNEVIK.Huxley.API.Entities.PayrollAU;
	using VALNEVIK.Huxley.Services.Validation.RuleCollections;
	using VALNEVIK.Huxley.ValidationFramework;

	[RegisterHuxleyValidationManager(typeof(ITaxPayrollCategory))]
	public class TaxPayrollCategoryValidationManager : ValidationManager<ITaxPayrollCategory>
	{
		public TaxPayrollCategoryValidationManager(ICompanyFile companyFile)
			: base(companyFile)
		{
			var rules = new TaxPayrollCategoryRuleCollection();

			base.AddBusinessRules(rules.Rules);
		}
	}
}
