/*
 * Validation manager registered for ITaxTransaction entities. The constructor forwards the company
 * file to the base class and loads the rules of a fresh TaxTransactionRuleCollection.
 */
namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
	using VALNEVIK.Huxley.API.Core;
	using VALNEVIK.Huxley.API.Entities;
	using VALNEVIK.Huxley.Services.Validation.RuleCollections;
	using VALNEVIK.Huxley.ValidationFramework;

	[RegisterHuxleyValidationManager(typeof(ITaxTransaction))]
	public class TaxTransactionValidationManager : ValidationManager<ITaxTransaction>
	{
		public TaxTransactionValidationManager(ICompanyFile companyFile)
			: base(companyFile)
		{
			var rules = new TaxTransactionRuleCollection();

			base.AddBusinessRules(rules.Rules);
		}
	}
}
