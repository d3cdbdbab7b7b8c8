/*
 * Builds the rules for an after-tax superannuation deduction payroll category. ContributionBasis
 * must fall within integer minimum and maximum bounds, both at Error severity. AccountId is
 * checked by IsLiabilityAccount, which is added at Warning severity instead.
 */
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.Utilities.Reflection;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    public class SuperannuationDeductionAfterTaxPayrollCategoryRuleCollection : RuleCollection<ISuperannuationDeductionAfterTaxPayrollCategory>
    {
        #region PROPERTY_<NoCamelCaseNeeded>
        private static readonly string PROPERTY_CONTRIBUTION_BASIS = ObjectDescriber.GetName<ISuperannuationDeductionAfterTaxPayrollCategory, VALNEVIK.Huxley.API.Enums.Payroll.SuperDeductionAfterTaxContributionBasis>( b => b.ContributionBasis );
        /// <summary>
        /// AccountId is resolved through ISuperannuationDeductionPayrollCategory rather than
        /// through this collection's own entity type; the before-tax collection does the same.
        /// </summary>
        private static readonly string PROPERTY_ACCOUNT_ID = ObjectDescriber.GetName<ISuperannuationDeductionPayrollCategory, int?>( b => b.AccountId );
        #endregion

        public SuperannuationDeductionAfterTaxPayrollCategoryRuleCollection()
        {
            #region Field Validations

            // The minimum and maximum rules share one message, so a value outside either end reads
            // the same.
            this.Add( new BusinessRule( CommonBusinessRules.IntegerMinValue
                , Severity.Error
                , PROPERTY_CONTRIBUTION_BASIS
                , "Contribution Basis value is not in the range."
                , RuleType.FieldValidation ) );

            this.Add( new BusinessRule( CommonBusinessRules.IntegerMaxValue
                , Severity.Error
                , PROPERTY_CONTRIBUTION_BASIS
                , "Contribution Basis value is not in the range."
                , RuleType.FieldValidation ) );
            #endregion Field Validations

            #region Valid Value Validations

            // This rule passes no RuleType, unlike the two range rules above, and its check lives
            // on SuperannuationDeductionAfterTaxPayrollCategoryValidation.
            this.Add( new BusinessRule( SuperannuationDeductionAfterTaxPayrollCategoryValidation.IsLiabilityAccount
                , Severity.Warning
                , PROPERTY_ACCOUNT_ID
                , "The account for deductions withheld is usually a liability account.") );

            #endregion Valid Value Validations
        }
    }
}
