/*
 * Registers the validation manager for ITaxableLine, an interface from the business-layer API. Its
 * constructor adds the rules of a new TaxableLineRuleCollection to the base manager.
 */
namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
	using VALNEVIK.Huxley.API.Core;
	using VALNEVIK.Huxley.BusinessLayer.API;
	using VALNEVIK.Huxley.Services.Validation.RuleCollections;
	using VALNEVIK.Huxley.ValidationFramework;

	[RegisterHuxleyValidationManager(typeof(ITaxableLine))]
	public class TaxableLineValidationManager : ValidationManager<ITaxableLine>
	{
		public TaxableLineValidationManager(ICompanyFile companyFile)
			: base(companyFile)
		{
			var rules = new TaxableLineRuleCollection();

			base.AddBusinessRules(rules.Rules);
		}
	}
}
