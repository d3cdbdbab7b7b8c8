/*
 * Declares the validation rules for payment summary company contact details. Static fields resolve
 * each property's name once from a lambda over IPaymentSummaryCompanyContactDetails. The
 * constructor then binds shared checks from CommonBusinessRules and contact-specific checks from
 * PaymentSummaryCompanyContactDetailsValidation to those names. Every rule is Fatal and Client,
 * and a property can carry several rules: Phone, for example, gets required, length, pattern and
 * STD checks.
 */
using System.Linq.Expressions;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.ValueObjects;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using VALNEVIK.Huxley.Utilities.Reflection;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    public class PaymentSummaryCompanyContactDetailsRuleCollection : RuleCollection<IPaymentSummaryCompanyContactDetails>
    {
        /// <summary>
        /// Because the names come from lambdas, renaming a property breaks compilation here instead
        /// of leaving a stale string. Being static readonly, each name is computed once for the
        /// type, before any instance is built.
        /// </summary>
        private static readonly string PROPERTY_NAME = ObjectDescriber.GetName<IPaymentSummaryCompanyContactDetails, string>(b => b.Name);
        private static readonly string PROPERTY_PHONE = ObjectDescriber.GetName<IPaymentSummaryCompanyContactDetails, string>(b => b.Phone);
        private static readonly string PROPERTY_FAX = ObjectDescriber.GetName<IPaymentSummaryCompanyContactDetails, string>(b => b.Fax);
        private static readonly string PROPERTY_EMAIL = ObjectDescriber.GetName<IPaymentSummaryCompanyContactDetails, string>(b => b.Email);
        private static readonly string PROPERTY_ABN_WPN = ObjectDescriber.GetName<IPaymentSummaryCompanyContactDetails, string>(b => b.AbnOrWpn);
        private static readonly string PROPERTY_ABN_BRANCH = ObjectDescriber.GetName<IPaymentSummaryCompanyContactDetails, int>(b => b.AbnBranch);
        private static readonly string PROPERTY_AUTHORISED_SIGNATORY = ObjectDescriber.GetName<IPaymentSummaryCompanyContactDetails, string>(b => b.AuthorizedSignatory);

        public PaymentSummaryCompanyContactDetailsRuleCollection()
        {
            // Only Name, Phone and AbnOrWpn get a StringRequired rule; Fax, Email and
            // AuthorizedSignatory carry only format and length rules.
            Add(new BusinessRule(CommonBusinessRules.StringRequired, Severity.Fatal, PROPERTY_NAME, "Contact Name does not exist.", RuleType.Client));

            Add(new BusinessRule(CommonBusinessRules.StringRequired, Severity.Fatal, PROPERTY_PHONE, "Phone number does not exist.", RuleType.Client));
            Add(new BusinessRule(CommonBusinessRules.RegularExpressionMatch, Severity.Fatal, PROPERTY_EMAIL, "Email contains invalid characters.", RuleType.Client));

            Add(new BusinessRule(CommonBusinessRules.StringRequired, Severity.Fatal, PROPERTY_ABN_WPN, "ABNOrWpn does not exist.", RuleType.Client));
            // The ABN-or-WPN value is checked by this dedicated ABN rule and, further down, by a
            // pattern rule and a length rule as well.
            Add(new BusinessRule(PaymentSummaryCompanyContactDetailsValidation.ValidationAbn, Severity.Fatal, PROPERTY_ABN_WPN, "ABN or WPN is invalid", RuleType.Client));

            Add(new BusinessRule(CommonBusinessRules.StringMaxLength, Severity.Fatal, PROPERTY_NAME, "Contact Name too long", RuleType.Client));
            Add(new BusinessRule(CommonBusinessRules.StringMaxLength, Severity.Fatal, PROPERTY_PHONE, "Contact Phone too long", RuleType.Client));
            // The pattern rules for Phone, Fax and AbnOrWpn also pass a ValidationCodes value and
            // false. The other pattern rules in this collection use the shorter five-argument
            // form.
            Add(new BusinessRule(CommonBusinessRules.RegularExpressionMatch, Severity.Fatal, PROPERTY_PHONE, "Only numbers can be entered", RuleType.Client, ValidationCodes.ATO_INVALID_PHONENUMBER, false));
            Add(new BusinessRule(CommonBusinessRules.StringMaxLength, Severity.Fatal, PROPERTY_FAX, "Contact Fax too long", RuleType.Client));
            Add(new BusinessRule(CommonBusinessRules.RegularExpressionMatch, Severity.Fatal, PROPERTY_FAX, "Only numbers can be entered", RuleType.Client, ValidationCodes.ATO_INVALID_PHONENUMBER, false));
            Add(new BusinessRule(CommonBusinessRules.StringMaxLength, Severity.Fatal, PROPERTY_EMAIL, "Contact Email too long", RuleType.Client));
            Add(new BusinessRule(CommonBusinessRules.RegularExpressionMatch, Severity.Fatal, PROPERTY_ABN_WPN, "Invalid ABN", RuleType.Client, ValidationCodes.ATO_INVALID_ABN, false));
            Add(new BusinessRule(CommonBusinessRules.StringMaxLength, Severity.Fatal, PROPERTY_ABN_WPN, "ABN too long", RuleType.Client));
            // AbnBranch is the one int property, which is why its name is read with int as the
            // second type argument. It is bounded by a minimum and a maximum integer rule and is
            // also matched against a pattern, giving three separate rules on the one property.
            Add(new BusinessRule(CommonBusinessRules.IntegerMinValue, Severity.Fatal, PROPERTY_ABN_BRANCH, "Contact Abn Branch less than 0", RuleType.Client));
            Add(new BusinessRule(CommonBusinessRules.IntegerMaxValue, Severity.Fatal, PROPERTY_ABN_BRANCH, "Contact Abn Branch greater than 999", RuleType.Client));
            Add(new BusinessRule(CommonBusinessRules.RegularExpressionMatch, Severity.Fatal, PROPERTY_ABN_BRANCH, "Contact Abn Branch not 999 format", RuleType.Client));
            Add(new BusinessRule(CommonBusinessRules.StringMaxLength, Severity.Fatal, PROPERTY_AUTHORISED_SIGNATORY, "Contact Authorised Signatory (Supplier Contact Name) too long", RuleType.Client));

            // Phone and Fax each get their own STD check from the contact-specific validation
            // class, on top of their length and digit-pattern rules.
            Add(new BusinessRule(PaymentSummaryCompanyContactDetailsValidation.ValidationPhoneStd, Severity.Fatal, PROPERTY_PHONE, "Std is invalid.", RuleType.Client));
            Add(new BusinessRule(PaymentSummaryCompanyContactDetailsValidation.ValidationFaxStd, Severity.Fatal, PROPERTY_FAX, "Std is invalid.", RuleType.Client));

            Add(new BusinessRule(CommonBusinessRules.RegularExpressionMatch, Severity.Fatal, PROPERTY_NAME, "ECI characters only.", RuleType.Client));
            Add(new BusinessRule(CommonBusinessRules.RegularExpressionMatch, Severity.Fatal, PROPERTY_AUTHORISED_SIGNATORY, "ECI characters only.", RuleType.Client));
        }
    } 
}
