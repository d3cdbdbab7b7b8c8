/*
 * Registers three error-severity validation rules for ICategoryRegister by adding BusinessRule
 * entries in the constructor. Each entry pairs a check from CategoryRegisterValidation with the
 * property it reports against and a user-facing message. Two checks report against AccountId and
 * one against CategoryId.
 */
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.Utilities.Reflection;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    public class CategoryRegisterRuleCollection : RuleCollection<ICategoryRegister>
    {
        /// <summary>
        /// These property names come from lambdas rather than string literals, so renaming
        /// AccountId or CategoryId on the interface breaks compilation here instead of leaving a
        /// mismatched key. Being static readonly, both are computed once, when the class is first
        /// used.
        /// </summary>
        private static readonly string PROPERTY_ACCOUNTID = ObjectDescriber.GetName<ICategoryRegister, int>(r => r.AccountId);
        private static readonly string PROPERTY_CATEGORYID = ObjectDescriber.GetName<ICategoryRegister, int>(r => r.CategoryId);

        public CategoryRegisterRuleCollection()
        {
            Add(new BusinessRule(
                CategoryRegisterValidation.AccountIdExists, 
                Severity.Error, 
                PROPERTY_ACCOUNTID, 
                "Account Id must exist", 
                VALNEVIK.Huxley.API.Core.Validation.RuleType.Validation));

            Add(new BusinessRule(
                CategoryRegisterValidation.CheckAccountType,
                Severity.Error,
                PROPERTY_ACCOUNTID,
                "Account type is not supported.",
                VALNEVIK.Huxley.API.Core.Validation.RuleType.Validation));

            Add(new BusinessRule(
                CategoryRegisterValidation.CategoryIdExists,
                Severity.Error,
                PROPERTY_CATEGORYID,
                "Category Id must exist",
                VALNEVIK.Huxley.API.Core.Validation.RuleType.Validation));
        }
    }
}
