/*
 * Registers, through its attribute, the validation manager for ICashPaymentEvent entities. Its
 * constructor takes the company file and adds the rules of a newly built
 * CashPaymentEventRuleCollection to the base manager.
 */
namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
	using VALNEVIK.Huxley.API.Core;
	using VALNEVIK.Huxley.API.Entities;
	using VALNEVIK.Huxley.Services.Validation.RuleCollections;
	using VALNEVIK.Huxley.ValidationFramework;

	[RegisterHuxleyValidationManager(typeof(ICashPaymentEvent))]
	public class CashPaymentEventValidationManager : ValidationManager<ICashPaymentEvent>
	{
		public CashPaymentEventValidationManager(ICompanyFile companyFile)
			: base(companyFile)
		{
			var rules = new CashPaymentEventRuleCollection();

			base.AddBusinessRules(rules.Rules);
		}
	}
}
