/*
 * Registers the validation rules for IBASLinkOptions, all added once in the constructor. Three
 * rate properties each get a double lower bound, a double upper bound and a decimal precision
 * rule. Three instalment amount properties each get a decimal lower bound, a decimal upper bound
 * and a decimal precision rule. That gives eighteen rules, every one with Error severity. None of
 * the Add calls passes a RuleType argument, unlike the banking rules.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    /// <summary>
    /// Has no access modifier, so C# makes it internal and it can only be created from inside its
    /// own assembly.
    /// </summary>
    class BASLinkOptionsRuleCollection : RuleCollection<IBASLinkOptions>
    {
        #region Constants
        /// <summary>
        /// Each string is the only link between a rule and the property it checks. The compiler
        /// never compares it with the interface, so a renamed property must be changed here by
        /// hand.
        /// </summary>
        private const string PROPERTY_GST_FREE_SALES_RATE = "GSTFreeSalesRate";
        private const string PROPERTY_GST_FREE_PURCHASES_RATE = "GSTFreePurchasesRate";
        private const string PROPERTY_GST_INSTALLMENT_AMOUNT = "GSTInstalmentAmount";
        private const string PROPERTY_PAYG_INSTALLMENT_RATE = "PAYGInstalmentRate";
        private const string PROPERTY_PAYG_INSTALLMENT_AMOUNT = "PAYGInstalmentAmount";
        private const string PROPERTY_FBT_INSTALLMENT_AMOUNT = "FBTInstalmentAmount";
        #endregion

        /// <summary>
        /// The explicit base() call does the same as the implicit one would.
        /// </summary>
        public BASLinkOptionsRuleCollection()
            : base() 
        {
            #region System Business Rules
            //GSTFreeSalesRate
            Add(new BusinessRule(CommonBusinessRules.DoubleMinValue, Severity.Error, PROPERTY_GST_FREE_SALES_RATE,
                "GST Free Sales Rate must not be less than 0%"));
            // No limit is passed here, only the rule function, severity, property name and
            // message, so the 100% in the text is message wording rather than an argument.
            Add(new BusinessRule(CommonBusinessRules.DoubleMaxValue, Severity.Error, PROPERTY_GST_FREE_SALES_RATE,
                "GST Free Sales Rate must not be more than 100%"));
            // This property is checked by the Double bound rules and also by the Decimal precision
            // rule.
            Add(new BusinessRule(CommonBusinessRules.DecimalPrecision, Severity.Error, PROPERTY_GST_FREE_SALES_RATE,
                "Only three decimal places. (3.3)"));
            
            //GSTFreePurchasesRate
            Add(new BusinessRule(CommonBusinessRules.DoubleMinValue, Severity.Error, PROPERTY_GST_FREE_PURCHASES_RATE,
                "GST Free Purchases Rate must not be less than 0%"));
            Add(new BusinessRule(CommonBusinessRules.DoubleMaxValue, Severity.Error, PROPERTY_GST_FREE_PURCHASES_RATE,
                "GST Free Purchases Rate must not be more than 100%"));
            Add(new BusinessRule(CommonBusinessRules.DecimalPrecision, Severity.Error, PROPERTY_GST_FREE_PURCHASES_RATE,
                "Only three decimal places. (3.3)"));
            
            //PAYGInstalmentRate
            Add(new BusinessRule(CommonBusinessRules.DoubleMinValue, Severity.Error, PROPERTY_PAYG_INSTALLMENT_RATE,
                "PAYG Instalment Rate must not be less than 0%"));
            // The message gives a lower ceiling for this rate than the two GST rates do, and the
            // precision message below also differs from theirs.
            Add(new BusinessRule(CommonBusinessRules.DoubleMaxValue, Severity.Error, PROPERTY_PAYG_INSTALLMENT_RATE,
                "PAYG Instalment Rate must not be more than 99.99%."));
            Add(new BusinessRule(CommonBusinessRules.DecimalPrecision, Severity.Error, PROPERTY_PAYG_INSTALLMENT_RATE,
                "Only two decimal places. (2.2)"));
            
            //GSTInstalmentAmount
            Add(new BusinessRule(CommonBusinessRules.DecimalMinValue, Severity.Error, PROPERTY_GST_INSTALLMENT_AMOUNT,
                "GST Instalment Amount must not be less than $0."));
            // Like the other bound rules, this carries no limit value, so the ceiling in the
            // message is display text only.
            Add(new BusinessRule(CommonBusinessRules.DecimalMaxValue, Severity.Error, PROPERTY_GST_INSTALLMENT_AMOUNT,
                "GST Instalment Amount must not be more than $9x9."));
            // The precision rule is shared with the rates, and only its message differs between
            // properties.
            Add(new BusinessRule(CommonBusinessRules.DecimalPrecision, Severity.Error, PROPERTY_GST_INSTALLMENT_AMOUNT,
                "Only whole numbers. (9.0)"));
            
            //PAYGInstalmentAmount
            Add(new BusinessRule(CommonBusinessRules.DecimalMaxValue, Severity.Error, PROPERTY_PAYG_INSTALLMENT_AMOUNT,
                "PAYG Instalment Amount must not be more than $9x9."));
            // For the PAYG and FBT amounts the max rule is added before the min rule, which is the
            // reverse of the GST amount. Registration follows the order of the Add calls.
            Add(new BusinessRule(CommonBusinessRules.DecimalMinValue, Severity.Error, PROPERTY_PAYG_INSTALLMENT_AMOUNT,
                "PAYG Instalment Amount must not be less than $0."));
            Add(new BusinessRule(CommonBusinessRules.DecimalPrecision, Severity.Error, PROPERTY_PAYG_INSTALLMENT_AMOUNT,
                "Only whole numbers. (9.0)"));
            
            //FBTInstalmentAmount
            Add(new BusinessRule(CommonBusinessRules.DecimalMaxValue, Severity.Error, PROPERTY_FBT_INSTALLMENT_AMOUNT,
                "FBT Instalment Amount must not be more than $9x9."));
            Add(new BusinessRule(CommonBusinessRules.DecimalMinValue, Severity.Error, PROPERTY_FBT_INSTALLMENT_AMOUNT,
                "FBT Instalment Amount must not be less than $0."));
            Add(new BusinessRule(CommonBusinessRules.DecimalPrecision, Severity.Error, PROPERTY_FBT_INSTALLMENT_AMOUNT,
                "Only whole numbers. (9.0)"));
            #endregion
        }
    }
}
