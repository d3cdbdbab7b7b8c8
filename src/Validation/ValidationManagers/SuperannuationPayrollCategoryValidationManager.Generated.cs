/*
 * Validation manager registered for ISuperannuationPayrollCategory entities from the PayrollAU
 * namespace. The constructor builds a SuperannuationPayrollCategoryRuleCollection and adds its
 * rules to the base manager for the given company file.
 */
namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
	using VALNEVIK.Huxley.API.Core;
	using VALNEVIK.Huxley.API.Entities.PayrollAU;
	using VALNEVIK.Huxley.Services.Validation.RuleCollections;
	using VALNEVIK.Huxley.ValidationFramework;

	[RegisterHuxleyValidationManager(typeof(ISuperannuationPayrollCategory))]
	public class SuperannuationPayrollCategoryValidationManager : ValidationManager<ISuperannuationPayrollCategory>
	{
		public SuperannuationPayrollCategoryValidationManager(ICompanyFile companyFile)
			: base(companyFile)
		{
			var rules = new SuperannuationPayrollCategoryRuleCollection();

			base.AddBusinessRules(rules.Rules);
		}
	}
}
