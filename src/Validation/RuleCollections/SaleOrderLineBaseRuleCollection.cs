using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.ValidationFramework.Implementation;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
	///<summary>
	///This rule collection is used by SaleOrderLineBase entity types.
	///</summary>
	public class SaleOrderLineBaseRuleCollection : RuleCollection<ISaleOrderLineBase>
	{
		#region Constructor
		/// <summary>
		/// Constructor 
		/// </summary>
		public SaleOrderLineBaseRuleCollection()
			: base()
		{
			#region Rules

		    #endregion Rules
		}
        #endregion Constructor
    }
}
