/*
 * Registers a validation manager for ISoldItemPriceMatrixLine entities. Its constructor passes the
 * company file to the base class and then adds the rules of a fresh
 * SoldItemPriceMatrixLineRuleCollection.
 */
namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
	using VALNEVIK.Huxley.API.Core;
	using VALNEVIK.Huxley.API.Entities;
	using VALNEVIK.Huxley.Services.Validation.RuleCollections;
	using VALNEVIK.Huxley.ValidationFramework;

	[RegisterHuxleyValidationManager(typeof(ISoldItemPriceMatrixLine))]
	public class SoldItemPriceMatrixLineValidationManager : ValidationManager<ISoldItemPriceMatrixLine>
	{
		public SoldItemPriceMatrixLineValidationManager(ICompanyFile companyFile)
			: base(companyFile)
		{
			var rules = new SoldItemPriceMatrixLineRuleCollection();

			base.AddBusinessRules(rules.Rules);
		}
	}
}
