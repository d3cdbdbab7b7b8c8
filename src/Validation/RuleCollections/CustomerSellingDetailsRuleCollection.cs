/*
 * Assembles the validation rules for ICustomerSellingDetails, all at Severity.Error. Three rules
 * check that referenced ids are valid: price level, sales person and sale comment. Two rules
 * reject INP/IMP tax code types on the tax code and the freight tax code. Three shared
 * CommonBusinessRules checks cover the tax id number pattern and the decimal precision of credit
 * limit and billing rate. Each rule is tied to a property-name constant, so a failure is reported
 * against that property.
 */
using System.Linq.Expressions;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.API.Core.Validation;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    public class CustomerSellingDetailsRuleCollection : RuleCollection<ICustomerSellingDetails>
    {
        #region Rule Collection property names
        /// <summary>
        /// These names are literals that are matched to properties of ICustomerSellingDetails by
        /// text, so the compiler will not catch a typo or a rename.
        /// </summary>
        private const string PROPERTY_PRICE_LEVEL_ID = "PriceLevelId";
        private const string PROPERTY_SALES_PERSON_ID = "SalesPersonId";
        private const string PROPERTY_SALE_COMMENT_ID = "SaleCommentId";
        private const string PROPERTY_TAX_CODE_ID = "TaxCodeId";
        /// <summary>
        /// Only RegularExpressionMatch uses this name. The call passes no pattern, while the
        /// message promises numeric, NZ-only values, so a change to what the pattern accepts needs
        /// the message kept in step.
        /// </summary>
        private const string PROPERTY_TAX_ID_NUMBER = "TaxIdNumber";
        private const string PROPERTY_FREIGHT_TAX_CODE_ID = "FreightTaxCodeId";
        /// <summary>
        /// CreditLimit and BillingRate use the same DecimalPrecision rule, and the call gives no
        /// precision. The two rules differ only by property name and message.
        /// </summary>
        private const string PROPERTY_CREDIT_LIMIT = "CreditLimit";
        private const string PROPERTY_BILLING_RATE = "BillingRate";
        #endregion

        #region .ctor

        /// <summary>
        /// Eight rules are added, and each of the eight constants above is used by exactly one Add
        /// call.
        /// </summary>
        public CustomerSellingDetailsRuleCollection()
        {
            // PriceLevelId is a valid id
            this.Add(new BusinessRule(
                CustomerSellingDetailsValidation.PriceLevelIdIsValid, Severity.Error,
                PROPERTY_PRICE_LEVEL_ID,
                "CustomerSellingDetails must have a valid PriceLevelId."));

            // SalesPersonId is a valid id
            this.Add(new BusinessRule(
                CustomerSellingDetailsValidation.SalesPersonIdIsValid, Severity.Error,
                PROPERTY_SALES_PERSON_ID,
                "CustomerSellingDetails must have a valid SalesPersonId."));

            // SaleCommentId is a valid id
            this.Add(new BusinessRule(
                CustomerSellingDetailsValidation.SaleCommentIdIsValid, Severity.Error,
                PROPERTY_SALE_COMMENT_ID,
                "CustomerSellingDetails must have a valid SaleCommentId."));

            // TaxCodeId without INP/IMP tax type
            this.Add(new BusinessRule(
                CustomerSellingDetailsValidation.TaxCodeIdNoINPIMP, Severity.Error,
                PROPERTY_TAX_CODE_ID,
                "CustomerSellingDetails should not have INP/IMP tax code type."));

            // FreightTaxCodeId without INP/IMP tax type
            this.Add(new BusinessRule(
                CustomerSellingDetailsValidation.FreightTaxCodeIdNoINPIMP, Severity.Error,
                PROPERTY_FREIGHT_TAX_CODE_ID,
                "CustomerSellingDetails should not have INP/IMP freight tax code type."));

            // TaxIdNumber numeric only using regular expression
            this.Add(new BusinessRule(
                CommonBusinessRules.RegularExpressionMatch, Severity.Error,
                PROPERTY_TAX_ID_NUMBER,
                "TaxIdNumber must be numeric (NZ Only)"));

            // Credit Limit decimal precision check
            this.Add(new BusinessRule(
                CommonBusinessRules.DecimalPrecision, Severity.Error,
                PROPERTY_CREDIT_LIMIT,
                "Credit limit decimal precision is incorrect."));

            // Billing Rate decimal precision check
            this.Add(new BusinessRule(
                CommonBusinessRules.DecimalPrecision, Severity.Error,
                PROPERTY_BILLING_RATE,
                "Billing rate decimal precision is incorrect."));
        }

        #endregion
    }
}
