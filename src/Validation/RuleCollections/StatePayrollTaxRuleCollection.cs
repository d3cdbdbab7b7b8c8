/*
 * Builds the field validation rules for a state payroll tax setup: registration and group numbers,
 * the selected state, the taxable wage and deduction amounts, the tax rate and the taxable payroll
 * categories. The constructor adds each check as a BusinessRule at Error severity, tagged
 * RuleType.FieldValidation. Generic string, integer and decimal checks come from
 * CommonBusinessRules, and the payroll category check comes from StatePayrollTaxValidation.
 */
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    public class StatePayrollTaxRuleCollection : RuleCollection<IStatePayrollTax>
    {
        #region Properties
        /// <summary>
        /// These property names are plain string literals and are not derived from
        /// IStatePayrollTax. Each must be spelled exactly like its matching member, because
        /// renaming the interface member leaves these strings unchanged.
        /// </summary>
        private const string PROPERTY_STATE = "State";
        private const string PROPERTY_REGNUM = "RegistrationNumber";
        private const string PROPERTY_GROUPNUM = "GroupNumber";
        private const string PROPERTY_TAXEXCEEDAMOUNT = "TaxableWagesExceedAmount";
        private const string PROPERTY_EXCEPTIONAMOUNT = "TaxableWagesExceptionAmount";
        private const string PROPERTY_DEDUCTIONAMOUNT = "DeductionReducedByAmount";
        private const string PROPERTY_DEDUCTIONFOREVERYAMOUNT = "DeductionReducedForEveryAmount";
        private const string PROPERTY_RATEPERCENTAGE = "PayrollTaxRatePercentage";
        private const string PROPERTY_TAXABLEPAYROLLCATEGORIES = "TaxablePayrollCategories";
        #endregion

        public StatePayrollTaxRuleCollection()
        {
            #region Field validation

            // The registration and group numbers each get a length limit followed by an
            // alphanumeric pattern rule. No limit or pattern value is passed in these calls.
            this.Add( new BusinessRule( CommonBusinessRules.StringMaxLength
                , Severity.Error
                , PROPERTY_REGNUM
                , "Maximum number of characters for description"
                , RuleType.FieldValidation ) );

            this.Add( new BusinessRule( CommonBusinessRules.RegularExpressionMatch
                , Severity.Error
                , PROPERTY_REGNUM
                , "Only alphanumeric are allowed"
                , RuleType.FieldValidation ) );

            this.Add( new BusinessRule( CommonBusinessRules.StringMaxLength
                , Severity.Error
                , PROPERTY_GROUPNUM
                , "Maximum number of characters for description"
                , RuleType.FieldValidation ) );

            this.Add( new BusinessRule( CommonBusinessRules.RegularExpressionMatch
                , Severity.Error
                , PROPERTY_GROUPNUM
                , "Only alphanumeric are allowed"
                , RuleType.FieldValidation ) );

            // State is checked with integer minimum and maximum rules, so it is held as a number
            // on this entity. Both rules share one message, so a value below or above the range
            // reports the same text.
            this.Add( new BusinessRule( CommonBusinessRules.IntegerMinValue
                , Severity.Error
                , PROPERTY_STATE
                , "Invalid state or territory selected"
                , RuleType.FieldValidation ) );

            this.Add( new BusinessRule( CommonBusinessRules.IntegerMaxValue
                , Severity.Error
                , PROPERTY_STATE
                , "Invalid state or territory selected"
                , RuleType.FieldValidation ) );

            // Each of the four wage and deduction amounts gets only a decimal minimum rule, with
            // no maximum.
            this.Add( new BusinessRule( CommonBusinessRules.DecimalMinValue
                , Severity.Error
                , PROPERTY_TAXEXCEEDAMOUNT
                , "Value entered must not be less than 0"
                , RuleType.FieldValidation ) );

            this.Add( new BusinessRule( CommonBusinessRules.DecimalMinValue
                , Severity.Error
                , PROPERTY_EXCEPTIONAMOUNT
                , "Value entered must not be less than 0"
                , RuleType.FieldValidation ) );

            this.Add( new BusinessRule( CommonBusinessRules.DecimalMinValue
                , Severity.Error
                , PROPERTY_DEDUCTIONAMOUNT
                , "Value entered must not be less than 0"
                , RuleType.FieldValidation ) );

            this.Add( new BusinessRule( CommonBusinessRules.DecimalMinValue
                , Severity.Error
                , PROPERTY_DEDUCTIONFOREVERYAMOUNT
                , "Value entered must not be less than 0"
                , RuleType.FieldValidation ) );

            // The rate is the only decimal field bounded on both sides, and its maximum message
            // states 1000%.
            this.Add( new BusinessRule( CommonBusinessRules.DecimalMinValue
                , Severity.Error
                , PROPERTY_RATEPERCENTAGE
                , "Value entered must not be less than 0"
                , RuleType.FieldValidation ) );

            this.Add( new BusinessRule( CommonBusinessRules.DecimalMaxValue
                , Severity.Error
                , PROPERTY_RATEPERCENTAGE
                , "Percentage may not be greater than 1000%"
                , RuleType.FieldValidation ) );
            #endregion
            #region Valid value validation
            // The taxable categories are checked by StatePayrollTaxValidation rather than by a
            // common rule, but the check is still tagged as field validation.
            this.Add( new BusinessRule( StatePayrollTaxValidation.ValidateTaxablePayrollCategories
                , Severity.Error
                , PROPERTY_TAXABLEPAYROLLCATEGORIES
                , "Invalid payroll category type not allowed"
                , RuleType.FieldValidation ) );
            #endregion
        }
    }
}
