/*
 * Validation manager registered for ITransferEventLine, an interface from the business-layer API.
 * The constructor loads the rules of a new TransferEventLineRuleCollection into the base manager
 * for the company file.
 */
namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
	using VALNEVIK.Huxley.API.Core;
	using VALNEVIK.Huxley.BusinessLayer.API;
	using VALNEVIK.Huxley.Services.Validation.RuleCollections;
	using VALNEVIK.Huxley.ValidationFramework;

	[RegisterHuxleyValidationManager(typeof(ITransferEventLine))]
	public class TransferEventLineValidationManager : ValidationManager<ITransferEventLine>
	{
		public TransferEventLineValidationManager(ICompanyFile companyFile)
			: base(companyFile)
		{
			var rules = new TransferEventLineRuleCollection();

			base.AddBusinessRules(rules.Rules);
		}
	}
}
