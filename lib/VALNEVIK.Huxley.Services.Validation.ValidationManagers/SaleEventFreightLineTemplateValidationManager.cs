/*
 * Validates freight line templates for sale events. Construction passes the company file to the
 * base manager and then adds the rules of one collection, which the base class applies.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.Validation;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of SaleEventFreightLineTemplateRuleCollection on ISaleEventFreightLineTemplate.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(ISaleEventFreightLineTemplate))]
    public class SaleEventFreightLineTemplateValidationManager : ValidationManager<ISaleEventFreightLineTemplate>
    {
        public SaleEventFreightLineTemplateValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // Rules are added only after the base constructor has run with the company file.
            AddBusinessRules(new SaleEventFreightLineTemplateRuleCollection().Rules);
        }
    }
}
