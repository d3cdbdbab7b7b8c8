/*
 * Validation manager registered for ITransferMoneyEventTemplate entities. The constructor forwards
 * the company file to the base class and adds the rules of a new
 * TransferMoneyTemplateRuleCollection.
 */
namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
	using VALNEVIK.Huxley.API.Core;
	using VALNEVIK.Huxley.API.Entities;
	using VALNEVIK.Huxley.Services.Validation.RuleCollections;
	using VALNEVIK.Huxley.ValidationFramework;

	[RegisterHuxleyValidationManager(typeof(ITransferMoneyEventTemplate))]
	public class TransferMoneyTemplateValidationManager : ValidationManager<ITransferMoneyEventTemplate>
	{
		public TransferMoneyTemplateValidationManager(ICompanyFile companyFile)
			: base(companyFile)
		{
			var rules = new TransferMoneyTemplateRuleCollection();

			base.AddBusinessRules(rules.Rules);
		}
	}
}
