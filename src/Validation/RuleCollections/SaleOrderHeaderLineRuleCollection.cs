/*
 * Sets up the rule collection for ISaleOrderHeaderLine entities. The constructor only calls the
 * base RuleCollection constructor and adds no rules of its own. New header-line rules would go in
 * the Rules region through this.Add, as the sibling collections do.
 */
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
	///This rule collection is used by SaleOrderHeaderLine entity types.
	///</summary>
	public class SaleOrderHeaderLineRuleCollection : RuleCollection<ISaleOrderHeaderLine>
	{
		#region Constructor
		/// <summary>
		/// Constructor 
		/// </summary>
		public SaleOrderHeaderLineRuleCollection()
			: base()
		{
            #region Rules

            #endregion Rules
        }
        #endregion Constructor

        #region Constant
        const string PROPERTY_SaleOrderHeaderLine_NUMBER = "Identifier";
        #endregion Constant
    }
}
