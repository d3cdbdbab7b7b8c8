/*
 * Sets up the rule collection for ISaleOrderLineTemplate entities. The constructor calls only the
 * base RuleCollection constructor and adds no rules of its own, so nothing is registered in the
 * Rules region.
 */
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Templates.Lines;
using VALNEVIK.Huxley.ValidationFramework.Implementation;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
	///<summary>
	///This rule collection is used by SaleOrderLineTemplate entity types.
	///</summary>
	public class SaleOrderLineTemplateRuleCollection : RuleCollection<ISaleOrderLineTemplate>
	{
		#region Constructor
		/// <summary>
		/// Constructor 
		/// </summary>
		public SaleOrderLineTemplateRuleCollection()
			: base()
		{
            #region Rules

		    #endregion Rules
        }
        #endregion Constructor

        #region Constant
        const string PROPERTY_SaleOrderLineTemplate_NUMBER = "Identifier";
        #endregion Constant
    }
}
