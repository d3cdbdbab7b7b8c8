/*
 * Sets up the rule collection for ISaleOrderHeaderLineTemplate entities. The constructor only
 * calls the base RuleCollection constructor and adds no rules of its own. New rules would be
 * registered in the Rules region through this.Add with a BusinessRule.
 */
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Templates;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.ValidationFramework.Implementation;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
	///<summary>
	///This rule collection is used by SaleOrderHeaderLineTemplate entity types.
	///</summary>
	public class SaleOrderHeaderLineTemplateRuleCollection : RuleCollection<ISaleOrderHeaderLineTemplate>
	{
		#region Constructor
		/// <summary>
		/// Constructor 
		/// </summary>
		public SaleOrderHeaderLineTemplateRuleCollection()
			: base()
		{
            #region Rules

            #endregion Rules
        }
        #endregion Constructor

        #region Constant
        const string PROPERTY_SaleOrderHeaderLineTemplate_NUMBER = "Identifier";
        #endregion Constant
    }
}
