/*
 * Holds one validation rule for ISaleOrderFreightLineTemplate entities. It is an error tied to
 * AccountId that checks the freight line's linked account.
 */
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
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
	///This rule collection is used by SaleOrderFreightLineTemplate entity types.
	///</summary>
	public class SaleOrderFreightLineTemplateRuleCollection : RuleCollection<ISaleOrderFreightLineTemplate>
	{
		#region Constructor
		/// <summary>
		/// Constructor 
		/// </summary>
		public SaleOrderFreightLineTemplateRuleCollection()
			: base()
		{
            #region Rules
            // The check method is ValidationSaleOrderFreightLineTemplateLinkAccount and the code
            // is SaleOrderFreightLinkedAccountErrorChoice. Both differ from those in the
            // non-template freight line collection, even though the message is the same.
            this.Add(new BusinessRule(FinanceLineValidation.ValidationSaleOrderFreightLineTemplateLinkAccount,
                                    Severity.Error,
                                    PROPERTY_LINE_ACCOUNTID,
                                    "Freight must use the Income Account for freight link account.",
                                    RuleType.Generic,
                                    ValidationCodes.SaleOrderFreightLinkedAccountErrorChoice,
                                    false));

            #endregion Rules
        }
		#endregion Constructor

        #region Constant

        const string PROPERTY_LINE_ACCOUNTID = "AccountId";
        #endregion Constant
    }
}
