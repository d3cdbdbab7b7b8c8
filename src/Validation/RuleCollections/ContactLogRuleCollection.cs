/*
 * Registers error rules for contact log entries. CardId must exist. ContactName and Notes have
 * maximum lengths. ElapseTime is bounded below by a shared integer rule and above by a
 * contact-log-specific one.
 */
using System.Linq.Expressions;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.BusinessLayer;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using VALNEVIK.Huxley.Utilities.Reflection;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    public class ContactLogRuleCollection:RuleCollection<IContactLog>
    {
        /// <summary>
        /// Static readonly, so each name is computed once for the type from a lambda over the
        /// property, not written as a literal.
        /// </summary>
        private static readonly string PROPERTY_CONTACT_NAME = ObjectDescriber.GetName<IContactLog, string>(r => r.ContactName);
        private static readonly string PROPERTY_NOTES = ObjectDescriber.GetName<IContactLog, string>(r => r.Notes);
        private static readonly string PROPERTY_ELAPSE_TIME = ObjectDescriber.GetName<IContactLog, int>(r => r.ElapseTime);
        private static readonly string PROPERTY_CARDID = ObjectDescriber.GetName<IContactLog, int>(r => r.CardId);

        public ContactLogRuleCollection()
        {
            // This is a contact-log-specific check from ContactLogValidation, reported against
            // CardId.
            Add(new BusinessRule(ContactLogValidation.CardIdExists, Severity.Error, PROPERTY_CARDID, "Card Id must exist"));

            // No limit is passed to the shared rule; the 255-character figure appears only in this
            // message and the next.
            Add(new BusinessRule(CommonBusinessRules.StringMaxLength, Severity.Error, PROPERTY_CONTACT_NAME, "ContactName should not have more than 255 characters."));
            Add(new BusinessRule(CommonBusinessRules.StringMaxLength, Severity.Error, PROPERTY_NOTES, "Notes should not have more than 255 characters."));
            // These two rules together bound ElapseTime. The lower bound uses the shared
            // IntegerMinValue rule and the upper uses ContactLogValidation.ElapseTimeMaxValue. The
            // 0 and 5999 appear only in the messages.
            Add(new BusinessRule(CommonBusinessRules.IntegerMinValue, Severity.Error, PROPERTY_ELAPSE_TIME, "ElapseTime should not be less than 0."));
            Add(new BusinessRule(ContactLogValidation.ElapseTimeMaxValue, Severity.Error, PROPERTY_ELAPSE_TIME, "ElapseTime should not be more than 5999."));
        }
    }
}
