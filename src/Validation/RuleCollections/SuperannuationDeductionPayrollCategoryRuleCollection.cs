/*
 * Adds the single rule for superannuation deduction payroll categories: AccountId is checked with
 * the common foreign-key-required rule at Error severity, tagged as field validation.
 */
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Utilities.Reflection;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    public class SuperannuationDeductionPayrollCategoryRuleCollection : RuleCollection<ISuperannuationDeductionPayrollCategory>
    {
        #region PROPERTY_<NoCamelCaseNeeded>

        /// <summary>
        /// AccountId is typed int?, so the entity can hold no account at all. The after-tax and
        /// before-tax collections resolve this same member through this interface.
        /// </summary>
        private static readonly string PROPERTY_ACCOUNT_ID = ObjectDescriber.GetName<ISuperannuationDeductionPayrollCategory, int?>( e => e.AccountId );

        #endregion PROPERTY_<NoCamelCaseNeeded>

        public SuperannuationDeductionPayrollCategoryRuleCollection()
        {
            #region Field Validations

            this.Add( new BusinessRule( CommonBusinessRules.ForeignKeyRequired
                , Severity.Error
                , PROPERTY_ACCOUNT_ID
                , "Account Id does not exist."
                , RuleType.FieldValidation ) );

            #endregion Field Validations
        }
    }
}
