/*
 * Validates general accounting event lines and is registered for IGeneralAccountingEventLine
 * through the attribute. Its constructor passes the company file to the base manager and adds the
 * rules from GeneralAccountingEventLineRuleCollection.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Entities;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
	[RegisterHuxleyValidationManager(typeof(IGeneralAccountingEventLine))]
	public class GeneralAccountingEventLineValidationManager : ValidationManager<IGeneralAccountingEventLine>
	{
		public GeneralAccountingEventLineValidationManager(ICompanyFile companyFile)
			: base(companyFile)
		{
			var ruleCollection = new GeneralAccountingEventLineRuleCollection();
			AddBusinessRules(ruleCollection.Rules);
		}
	}
}
