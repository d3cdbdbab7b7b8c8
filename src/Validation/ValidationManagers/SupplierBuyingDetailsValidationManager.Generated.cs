/*
 * Registers a validation manager for ISupplierBuyingDetails values. On construction it forwards
 * the company file to the base class and loads the rules of a new
 * SupplierBuyingDetailsRuleCollection.
 */
namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
	using VALNEVIK.Huxley.API.Core;
	using VALNEVIK.Huxley.API.Entities;
	using VALNEVIK.Huxley.Services.Validation.RuleCollections;
	using VALNEVIK.Huxley.ValidationFramework;

	[RegisterHuxleyValidationManager(typeof(ISupplierBuyingDetails))]
	public class SupplierBuyingDetailsValidationManager : ValidationManager<ISupplierBuyingDetails>
	{
		public SupplierBuyingDetailsValidationManager(ICompanyFile companyFile)
			: base(companyFile)
		{
			var rules = new SupplierBuyingDetailsRuleCollection();

			base.AddBusinessRules(rules.Rules);
		}
	}
}
