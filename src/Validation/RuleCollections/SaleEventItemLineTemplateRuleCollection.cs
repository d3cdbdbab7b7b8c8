/*
 * Builds the validation rule set for ISaleEventItemLineTemplate entities. The constructor
 * registers two error-severity BusinessRule objects, and each pairs a check from
 * SaleEventItemLineTemplateValidation with the property name it is tied to and its message.
 */
using VALNEVIK.ARLive.Dynamic;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.Entities.Templates.Lines;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.ValidationFramework.Implementation;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
	///<summary>
	///This rule collection is used by SaleEventItemLineTemplate entity types.
	///</summary>
	public class SaleEventItemLineTemplateRuleCollection : RuleCollection<ISaleEventItemLineTemplate>
	{
		#region Constructor
		/// <summary>
		/// Constructor 
		/// </summary>
		public SaleEventItemLineTemplateRuleCollection()
			: base()
		{
            #region Rules
            // The item-type check is tied to ItemId, so it is bound to the item field rather than
            // to the line amount.
            this.Add(new BusinessRule(SaleEventItemLineTemplateValidation.ValidationSaleItemType,
                                    Severity.Error,
                                    PROPERTY_LINE_ITEM,
                                    "The item needs to be of type sold.",
                                    RuleType.Generic));
            // This rule is tied to Amount because its message concerns the line total measured
            // against quantity, price and discount.
            this.Add(new BusinessRule(SaleEventItemLineTemplateValidation.ValidationItemLineTotalBalance,
                                    Severity.Error,
                                    PROPERTY_LINE_AMOUNT,
                                    "The item total amount does not balance with the quantity, price and discount calculation.",
                                    RuleType.Generic));

            #endregion Rules

        }
		#endregion Constructor
        #region Constant
        /// <summary>
        /// The constructor can use these constants above their declaration because const values are
        /// fixed at compile time.
        /// </summary>
        const string PROPERTY_LINE_ITEM = "ItemId";
        const string PROPERTY_LINE_AMOUNT = "Amount";
        #endregion Constant
    }
}
