using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.API.Entities.Templates;
using VALNEVIK.Huxley.API.Entities.Templates.Lines;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.ValidationFramework.Implementation;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using ValidationCodes = VALNEVIK.Huxley.ValidationFramework.ValidationCodes;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
	///<summary>
	///This rule collection is used by SaleOrderLineTemplateBase entity types.
	///</summary>
	public class SaleOrderLineTemplateBaseRuleCollection : RuleCollection<ISaleOrderLineTemplateBase>
	{
		#region Constructor
		/// <summary>
		/// Constructor 
		/// </summary>
		public SaleOrderLineTemplateBaseRuleCollection()
			: base()
		{
			#region Rules

		    #endregion Rules
		}
        #endregion Constructor
    }
}
