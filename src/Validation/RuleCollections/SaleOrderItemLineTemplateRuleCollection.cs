/*
 * Builds the validation rule set for ISaleOrderItemLineTemplate entities. It has two
 * error-severity checks from SaleOrderItemLineTemplateValidation, with the same messages as the
 * sale order item line rules, and no location rule.
 */
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.Entities.Templates.Lines;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.ValidationFramework.Implementation;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using ValidationCodes = VALNEVIK.Huxley.ValidationFramework.ValidationCodes;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
	///<summary>
	///This rule collection is used by SaleOrderItemLineTemplate entity types.
	///</summary>
	public class SaleOrderItemLineTemplateRuleCollection : RuleCollection<ISaleOrderItemLineTemplate>
	{
		#region Constructor
		/// <summary>
		/// Constructor 
		/// </summary>
		public SaleOrderItemLineTemplateRuleCollection()
			: base()
		{
            #region Rules

            // This is the template's own item-type check, tied to ItemId. A change to
            // SaleOrderItemLineValidation does not affect it.
            this.Add(new BusinessRule(SaleOrderItemLineTemplateValidation.ValidationSaleItemType,
                                        Severity.Error,
                                        PROPERTY_LINE_ITEM,
                                        "The item needs to be of type sold.",
                                        RuleType.Generic));
            // This rule is tied to Amount because its message concerns the line total against
            // quantity, price and discount.
            this.Add(new BusinessRule(SaleOrderItemLineTemplateValidation.ValidationItemLineTotalBalance,
                                        Severity.Error,
                                        PROPERTY_LINE_AMOUNT,
                                        "The item total amount does not balance with the quantity, price and discount calculation.",
                                        RuleType.Generic));
		    #endregion Rules
		}
		#endregion Constructor
        #region Constant
        /// <summary>
        /// These are the property name strings passed to the two rules above.
        /// </summary>
        const string PROPERTY_LINE_ITEM = "ItemId";
        const string PROPERTY_LINE_AMOUNT = "Amount";
        #endregion Constant
    }
}
