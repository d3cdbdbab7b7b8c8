using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.ValidationFramework.Implementation;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
	///<summary>
	///This rule collection is used by SaleOrderLine entity types.
	///</summary>
	public class SaleOrderLineRuleCollection : RuleCollection<ISaleOrderLine>
	{
		#region Constructor
		/// <summary>
		/// Constructor 
		/// </summary>
		public SaleOrderLineRuleCollection()
			: base()
		{
		    #region Rules

		    #endregion Rules
        }
		#endregion Constructor
	}
}
