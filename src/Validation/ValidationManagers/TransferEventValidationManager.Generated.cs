/*
 * Registers the validation manager for ITransferEvent, an interface from the services validation
 * API. Its constructor adds the rules of a freshly built TransferEventRuleCollection to the base
 * manager.
 */
namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
	using VALNEVIK.Huxley.API.Core;
	using VALNEVIK.Huxley.Services.API.Validation;
	using VALNEVIK.Huxley.Services.Validation.RuleCollections;
	using VALNEVIK.Huxley.ValidationFramework;

	[RegisterHuxleyValidationManager(typeof(ITransferEvent))]
	public class TransferEventValidationManager : ValidationManager<ITransferEvent>
	{
		public TransferEventValidationManager(ICompanyFile companyFile)
			: base(companyFile)
		{
			var rules = new TransferEventRuleCollection();

			base.AddBusinessRules(rules.Rules);
		}
	}
}
