/*
 * Collects the validation rules for ISuperannuationFund, all at Severity.Error. Description
 * carries the most rules: it must be present, within maximum length, free of leading or trailing
 * spaces, and unique through SuperannuationFundValidation. Employer membership number, contact
 * phone number and website get maximum length checks. The phone number also gets a regular
 * expression check, and IBoxSuperannuationFundId gets a check that its referenced record exists.
 */
using System.Linq.Expressions;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities.PayrollAU;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.Utilities.Reflection;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    public class SuperannuationFundRuleCollection : RuleCollection<ISuperannuationFund>
    {
        #region Properties

        private static readonly string PROPERTY_DESCRIPTION = ObjectDescriber.GetName<ISuperannuationFund, string>(e => e.Description);
        /// <summary>
        /// Employer membership number and website are only length checked, and no StringRequired
        /// rule is added for them, unlike Description.
        /// </summary>
        private static readonly string PROPERTY_EMPLOYERMEMBERSHIPNUMBER = ObjectDescriber.GetName<ISuperannuationFund, string>(e => e.EmployerMembershipNumber);
        /// <summary>
        /// ContactPhoneNumber has two rules, a length check and RegularExpressionMatch. Neither the
        /// limit nor the pattern is given in these calls.
        /// </summary>
        private static readonly string PROPERTY_CONTACTPHONENUMBER = ObjectDescriber.GetName<ISuperannuationFund, string>(e => e.ContactPhoneNumber);
        private static readonly string PROPERTY_WEBSITE = ObjectDescriber.GetName<ISuperannuationFund, string>(e => e.Website);
        /// <summary>
        /// This is the only nullable property here. Its check is
        /// SuperannuationFundValidation.ValidateIBoxSuperannuationFundExist, not the shared
        /// ForeignKeyRequired used for the expense category accounts.
        /// </summary>
        private static readonly string PROPERTY_IBOXSUPERANNUATIONFUNDID = ObjectDescriber.GetName<ISuperannuationFund, int?>(e => e.IBoxSuperannuationFundId);

        #endregion

        #region .ctor

        /// <summary>
        /// Ten rules are added. Description's uniqueness rule sits near the end, apart from its
        /// other four rules, so look up a property's rules by property name rather than by
        /// position.
        /// </summary>
        public SuperannuationFundRuleCollection()
        {
            //Required
            this.Add(new BusinessRule(CommonBusinessRules.StringRequired, Severity.Error, PROPERTY_DESCRIPTION, "Description may not be blank."));
            //Maximum length
            this.Add(new BusinessRule(CommonBusinessRules.StringMaxLength, Severity.Error, PROPERTY_DESCRIPTION, "Maximum number of characters for description"));
            //Leading spaces check
            this.Add(new BusinessRule(CommonBusinessRules.StringNoLeadingSpaces, Severity.Error, PROPERTY_DESCRIPTION, "Description cannot contain leading spaces."));
            //Trailing spaces check
            this.Add(new BusinessRule(CommonBusinessRules.StringNoTrailingSpaces, Severity.Error, PROPERTY_DESCRIPTION, "Description cannot contain trailing spaces."));
            //Maximum length
            this.Add(new BusinessRule(CommonBusinessRules.StringMaxLength, Severity.Error, PROPERTY_EMPLOYERMEMBERSHIPNUMBER, "Maximum number of characters for employer membership number"));
            //Maximum length
            this.Add(new BusinessRule(CommonBusinessRules.StringMaxLength, Severity.Error, PROPERTY_CONTACTPHONENUMBER, "Maximum number of characters for contact phone number"));
            //Regular expression
            this.Add(new BusinessRule(CommonBusinessRules.RegularExpressionMatch, Severity.Error, PROPERTY_CONTACTPHONENUMBER, "Contact phone number contains invalid characters"));
            //Maximum length
            this.Add(new BusinessRule(CommonBusinessRules.StringMaxLength, Severity.Error, PROPERTY_WEBSITE, "Maximum number of characters for website"));
            //Unique
            this.Add(new BusinessRule(SuperannuationFundValidation.ValidateNameUnique, Severity.Error, PROPERTY_DESCRIPTION, "You already have a superannuation fund using this Superannuation Fund Name"));
            //Foreign key exists
            this.Add(new BusinessRule(SuperannuationFundValidation.ValidateIBoxSuperannuationFundExist, Severity.Error, PROPERTY_IBOXSUPERANNUATIONFUNDID, "IBox Superannuation Fund foreign key must exist."));
        }

        #endregion
    }
}
