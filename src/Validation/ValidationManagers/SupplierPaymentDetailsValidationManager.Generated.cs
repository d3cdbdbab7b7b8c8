/*
 * Validation manager registered for ISupplierPaymentDetails values. Its constructor passes the
 * company file to the base class, then adds the rules of a freshly built
 * SupplierPaymentDetailsRuleCollection.
 */
namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
	using VALNEVIK.Huxley.API.Core;
	using VALNEVIK.Huxley.API.Entities;
	using VALNEVIK.Huxley.Services.Validation.RuleCollections;
	using VALNEVIK.Huxley.ValidationFramework;

	[RegisterHuxleyValidationManager(typeof(ISupplierPaymentDetails))]
	public class SupplierPaymentDetailsValidationManager : ValidationManager<ISupplierPaymentDetails>
	{
		public SupplierPaymentDetailsValidationManager(ICompanyFile companyFile)
			: base(companyFile)
		{
			var rules = new SupplierPaymentDetailsRuleCollection();

			base.AddBusinessRules(rules.Rules);
		}
	}
}
