/*
 * Validates item line templates of sale events. The company file goes to the generic base manager,
 * and the one template rule collection built in the constructor supplies the rules that the base
 * class runs.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.Utilities.Reflection;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of SaleEventItemLineTemplateRuleCollection on ISaleEventItemLineTemplate.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(ISaleEventItemLineTemplate))]
    public class SaleEventItemLineTemplateValidationManager : ValidationManager<ISaleEventItemLineTemplate>
    {
        public SaleEventItemLineTemplateValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // Because this runs after the base constructor, the base already has the company file
            // when the rules arrive.
            AddBusinessRules(new SaleEventItemLineTemplateRuleCollection().Rules);
        }
    }
}
