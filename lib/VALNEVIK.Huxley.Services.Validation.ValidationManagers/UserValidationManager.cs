/*
 * Validates IUser objects for a company file with the rules of UserRuleCollection, which the
 * constructor hands to the base ValidationManager; the attribute ties the manager to IUser.
 */
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.ServiceModel;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.Utilities.Reflection;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of UserRuleCollection on IUser.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(IUser))]
    public class UserValidationManager : ValidationManager<IUser>
    {
        public UserValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // A new collection per manager means its Rules are added only once, after the base has
            // taken the company file.
            AddBusinessRules(new UserRuleCollection().Rules);
        }
    }
}
