/*
 * Validates sale event templates. Construction passes the company file to the base manager and
 * then adds the template rule collection's rules. Unlike the sale event manager, this collection
 * is built with its parameterless constructor.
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
    /// Runs the rules of SaleEventTemplateRuleCollection on ISaleEventTemplate.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(ISaleEventTemplate))]
    public class SaleEventTemplateValidationManager : ValidationManager<ISaleEventTemplate>
    {
        public SaleEventTemplateValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // The collection object itself is not stored here; only its rules go to the base.
            AddBusinessRules(new SaleEventTemplateRuleCollection().Rules);
        }
    }
}
