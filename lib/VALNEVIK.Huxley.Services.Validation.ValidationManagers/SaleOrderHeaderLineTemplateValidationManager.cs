/*
 * Validates sale order header line templates. The constructor passes the company file to the
 * generic base manager and then adds the rules of a single template rule collection, and the base
 * class does the checking with them.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Entities.Templates;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.ValidationFramework.Implementation;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of SaleOrderHeaderLineTemplateRuleCollection on ISaleOrderHeaderLineTemplate.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(ISaleOrderHeaderLineTemplate))]
    public class SaleOrderHeaderLineTemplateValidationManager : ValidationManager<ISaleOrderHeaderLineTemplate>
    {
        public SaleOrderHeaderLineTemplateValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // A new collection is made for each instance, and only its Rules list is handed to the
            // base.
            AddBusinessRules(new SaleOrderHeaderLineTemplateRuleCollection().Rules);
        }
    }
}
