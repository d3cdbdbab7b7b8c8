/*
 * Prepares a ValidationManager for IContactLog whose constructor hands the company file to the
 * base class and then adds the Rules of a freshly made rule collection.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of ContactLogRuleCollection on IContactLog.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(IContactLog))]
    public class ContactLogValidationManager : ValidationManager<IContactLog>
    {
        /// <summary>
        /// C# runs the base constructor, with the company file, before the body below.
        /// </summary>
        public ContactLogValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // All rules are added in this single call during construction.
            AddBusinessRules(new ContactLogRuleCollection().Rules);
        }
    }
}
