/*
 * Validation manager registered for ITemplateRoot, an interface from the services validation API.
 * The constructor builds a TemplateRootRuleCollection and hands its rules to the base manager for
 * the company file.
 */
namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
	using VALNEVIK.Huxley.API.Core;
	using VALNEVIK.Huxley.Services.API.Validation;
	using VALNEVIK.Huxley.Services.Validation.RuleCollections;
	using VALNEVIK.Huxley.ValidationFramework;

	[RegisterHuxleyValidationManager(typeof(ITemplateRoot))]
	public class TemplateRootValidationManager : ValidationManager<ITemplateRoot>
	{
		public TemplateRootValidationManager(ICompanyFile companyFile)
			: base(companyFile)
		{
			var rules = new TemplateRootRuleCollection();

			base.AddBusinessRules(rules.Rules);
		}
	}
}
