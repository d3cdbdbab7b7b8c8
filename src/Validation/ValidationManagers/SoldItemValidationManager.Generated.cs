/*
 * Validation manager registered for ISoldItem entities. The constructor builds a
 * SoldItemRuleCollection and loads its rules into the base manager created for the company file.
 */
namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
	using VALNEVIK.Huxley.API.Core;
	using VALNEVIK.Huxley.API.Entities;
	using VALNEVIK.Huxley.Services.Validation.RuleCollections;
	using VALNEVIK.Huxley.ValidationFramework;

	[RegisterHuxleyValidationManager(typeof(ISoldItem))]
	public class SoldItemValidationManager : ValidationManager<ISoldItem>
	{
		public SoldItemValidationManager(ICompanyFile companyFile)
			: base(companyFile)
		{
			var rules = new SoldItemRuleCollection();

			base.AddBusinessRules(rules.Rules);
		}
	}
}
