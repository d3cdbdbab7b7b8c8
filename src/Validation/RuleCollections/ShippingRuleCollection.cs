/*
 * Registers one error rule for shipping details: a common maximum length check on Address. The 255
 * in its message must match the limit the common rule applies.
 */
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.Services.API.Validation;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.Services.Validation.Core;
namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
	public class ShippingRuleCollection : RuleCollection<IShipping>
	{
		private const string PROPERTY_ADDRESS = "Address";
        private const string PROPERTY_REMITTANCE_STATUS = "DocumentActionIntended";
		public ShippingRuleCollection()
		{                                                                            
            Add(new BusinessRule(CommonBusinessRules.StringMaxLength, Severity.Error, PROPERTY_ADDRESS, "Maximum Length for Address is 255."));
		}
	}
}
