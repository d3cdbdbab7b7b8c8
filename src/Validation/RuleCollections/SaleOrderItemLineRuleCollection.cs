/*
 * Builds the validation rule set for ISaleOrderItemLine entities from three error-severity checks
 * in SaleOrderItemLineValidation: item type, line total balance and location. The template
 * collection has the first two but not the location rule.
 */
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.ValidationFramework.Implementation;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
	///<summary>
	///This rule collection is used by SaleOrderItemLine entity types.
	///</summary>
	public class SaleOrderItemLineRuleCollection : RuleCollection<ISaleOrderItemLine>
	{
		#region Constructor
		/// <summary>
		/// Constructor 
		/// </summary>
		public SaleOrderItemLineRuleCollection()
			: base()
		{
		    #region Rules

            // This rule is tied to ItemId, so an item that is not of the sold type is reported
            // against the item field.
            this.Add(new BusinessRule(SaleOrderItemLineValidation.ValidationSaleItemType,
                                    Severity.Error,
                                    PROPERTY_LINE_ITEM,
                                    "The item needs to be of type sold.",
                                    RuleType.Generic));
            // By its message, the line Amount is checked against quantity, price and discount.
            this.Add(new BusinessRule(SaleOrderItemLineValidation.ValidationItemLineTotalBalance,
                                    Severity.Error,
                                    PROPERTY_LINE_AMOUNT,
                                    "The item total amount does not balance with the quantity, price and discount calculation.",
                                    RuleType.Generic));

            // Only the non-template item line collection registers this check. It is tied to
            // LocationId.
            this.Add(new BusinessRule(SaleOrderItemLineValidation.ValidateLocationId,
                                    Severity.Error,
                                    PROPERTY_LOCATION_ID,
                                    "ItemLine must have a valid LocationId.",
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
        const string PROPERTY_LOCATION_ID = "LocationId";
        #endregion Constant
    }
}
