/*
 * Validates freight line templates on sale orders. The company file goes to the base manager
 * first, then the template rule collection's rules are added for the base class to run.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Lines;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of SaleOrderFreightLineTemplateRuleCollection on ISaleOrderFreightLineTemplate.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(ISaleOrderFreightLineTemplate))]
    public class SaleOrderFreightLineTemplateValidationManager : ValidationManager<ISaleOrderFreightLineTemplate>
    {
        public SaleOrderFreightLineTemplateValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // The collection is created here and not stored, so only its rules are passed on.
            AddBusinessRules(new SaleOrderFreightLineTemplateRuleCollection().Rules);
        }
    }
}
