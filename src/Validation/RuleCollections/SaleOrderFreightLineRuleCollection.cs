/*
 * Holds one validation rule for ISaleOrderFreightLine entities. It is an error tied to AccountId
 * that uses the freight linked-account check and carries
 * SaleOrderFreightLineLinkedAccountErrorChoice.
 */
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.ValidationFramework.Implementation;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using ValidationCodes = VALNEVIK.Huxley.ValidationFramework.ValidationCodes;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
	///<summary>
	///This rule collection is used by SaleOrderFreightLine entity types.
	///</summary>
	public class SaleOrderFreightLineRuleCollection : RuleCollection<ISaleOrderFreightLine>
	{
		#region Constructor
		/// <summary>
		/// Constructor 
		/// </summary>
		public SaleOrderFreightLineRuleCollection()
			: base()
		{
            #region Rules
            // The template collection uses a separate check method and the code
            // SaleOrderFreightLinkedAccountErrorChoice. A change to one of them does not carry
            // over to the other.
            this.Add(new BusinessRule(FinanceLineValidation.ValidationSaleOrderFreightLineLinkedAccount,
                                    Severity.Error,
                                    PROPERTY_LINE_ACCOUNTID,
                                    "Freight must use the Income Account for freight link account.",
                                    RuleType.Generic,
                                    ValidationCodes.SaleOrderFreightLineLinkedAccountErrorChoice,
                                    false));

            #endregion Rules
        }
		#endregion Constructor

        #region Constant
        const string PROPERTY_LINE_ACCOUNTID = "AccountId";
        #endregion Constant
    }
}
