/*
 * Creates a ValidationManager bound to ICurrency: the constructor gives the company file to the
 * base class and then adds the Rules of a newly built rule collection, and the attribute ties it
 * to that interface.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.ValidationFramework.Validation;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of CurrencyRuleCollection on ICurrency.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(ICurrency))]
    public class CurrencyValidationManager : ValidationManager<ICurrency>
    {
        /// <summary>
        /// By language rule the base constructor, given the company file, runs before this body.
        /// </summary>
        public CurrencyValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // One new collection per manager; its Rules are added in a single call and not changed
            // elsewhere in this class.
            AddBusinessRules(new CurrencyRuleCollection().Rules);
        }
    }
}
