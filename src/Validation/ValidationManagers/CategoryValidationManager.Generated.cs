/*
 * Validation manager registered for ICategory entities. On construction with a company file, it
 * hands the base manager the rules from a new CategoryRuleCollection.
 */
namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
	using VALNEVIK.Huxley.API.Core;
	using VALNEVIK.Huxley.API.Entities;
	using VALNEVIK.Huxley.Services.Validation.RuleCollections;
	using VALNEVIK.Huxley.ValidationFramework;

	[RegisterHuxleyValidationManager(typeof(ICategory))]
	public class CategoryValidationManager : ValidationManager<ICategory>
	{
		public CategoryValidationManager(ICompanyFile companyFile)
			: base(companyFile)
		{
			var rules = new CategoryRuleCollection();

			base.AddBusinessRules(rules.Rules);
		}
	}
}
