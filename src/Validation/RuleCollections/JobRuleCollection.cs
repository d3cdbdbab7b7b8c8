/*
 * Registers the validation rules for jobs: the constructor adds each BusinessRule to the inherited
 * RuleCollection, pairing a validation method with a severity, the name of the job property it
 * reports against, and a message. Some rules also carry a Parameters array that supplies a limit
 * or pattern to a shared check in CommonBusinessRules. Several properties get more than one rule;
 * the job number alone has six, and percent completed has three. Nothing is shared between
 * instances, so each new collection builds the same fixed list.
 */
namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    using VALNEVIK.Huxley.API.Core.Validation;
    using VALNEVIK.Huxley.API.Entities;
    using VALNEVIK.Huxley.Services.Validation.Core;
    using VALNEVIK.Huxley.Services.Validation.EntityValidation;
    using VALNEVIK.Huxley.ValidationFramework;

    /// <summary>
    /// A rule collection for validating Jobs
    /// </summary>
    public class JobRuleCollection : RuleCollection<IJob>
    {

        /// <summary>
        /// Rule Property - IsHeader
        /// </summary>
        private const string PROPERTY_ISHEADER = "IsHeader";

        /// <summary>
        /// Rule Property - Identifier (Job Number)
        /// </summary>
        private const string PROPERTY_IDENTIFIER = "Identifier";

        /// <summary>
        /// Rule Property - Name (Job Name)
        /// </summary>
        private const string PROPERTY_NAME = "Name";

        /// <summary>
        /// Rule Property - Description
        /// </summary>
        private const string PROPERTY_DESCRIPTION = "Description";

        /// <summary>
        /// Rule Property - Contact
        /// </summary>
        private const string PROPERTY_CONTACT = "Contact";

        /// <summary>
        /// Rule Property - Manager
        /// </summary>
        private const string PROPERTY_MANAGER = "Manager";
         
        /// <summary>
        /// Rule Property - ParentJobId
        /// </summary>
        private const string PROPERTY_PARENTJOBID = "ParentJobId";

        /// <summary>
        /// Rule Property - PercentCompleted
        /// </summary>
        private const string PROPERTY_PERCENT_COMPLETED = "PercentCompleted";

        /// <summary>
        /// Rule Property - CustomerCardId
        /// </summary>
        private const string PROPERTY_CUSTOMERCARDID = "CustomerCardId";
        

        /// <summary>
        /// Initializes a new instance of the <see cref="JobRuleCollection" /> class.
        /// </summary>
        public JobRuleCollection()
        {
            // Identifier
            this.Add(
                new BusinessRule(
                    CommonBusinessRules.StringRequired,
                    Severity.Error,
                    PROPERTY_IDENTIFIER,
                    "Job Number may not be blank."));
            // The length limit comes only from the Parameters array, since the message does not
            // state it. A 15-character job number passes, while a 16-character one fails. Changing
            // the limit means changing this 15.
            this.Add(
                new BusinessRule(
                    CommonBusinessRules.StringMaxLength,
                    Severity.Error,
                    PROPERTY_IDENTIFIER,
                    "Job Number Max Length Rule") { Parameters = new object[] { 15 } });
            // This check and the next one reject padded job numbers that the blank check above
            // would still accept. For example, " J100" fails this rule and "J100 " fails the next
            // one, though both contain text.
            this.Add(
                new BusinessRule(
                    CommonBusinessRules.StringNoLeadingSpaces,
                    Severity.Error,
                    PROPERTY_IDENTIFIER,
                    "Job Number cannot contain leading spaces."));
            // Only the end of the job number is checked here; spaces inside it, as in "J 100", are
            // not covered by this rule or the one above.
            this.Add(
                new BusinessRule(
                    CommonBusinessRules.StringNoTrailingSpaces,
                    Severity.Error,
                    PROPERTY_IDENTIFIER,
                    "Job Number cannot contain trailing spaces."));
            // The pattern only requires the first character to be a hyphen or an ASCII letter;
            // anything may follow. "J100" and "-100" match, but "100" fails because it starts with
            // a digit. Because this rule has Warning severity, a job number that fails is flagged
            // with a warning rather than an error.
            this.Add(
                new BusinessRule(
                    CommonBusinessRules.RegularExpressionMatch,
                    Severity.Warning,
                    PROPERTY_IDENTIFIER,
                    "Job Number regular expression rule.")
                {
                    Parameters =
                        new object[] { @"^[\-a-zA-Z].*$" }
                });
            //Exists Identifier
            this.Add(
                new BusinessRule(
                    JobValidation.ValidationJobNumberExists,
                    Severity.Error,
                    PROPERTY_IDENTIFIER,
                    "Job Number already exists"));

            // Name
            this.Add(
                new BusinessRule(
                    CommonBusinessRules.StringMaxLength,
                    Severity.Error,
                    PROPERTY_NAME,
                    "Job Name Max length rule") { Parameters = new object[] { 30 } });

            // Description
            this.Add(
                new BusinessRule(
                    CommonBusinessRules.StringMaxLength,
                    Severity.Error,
                    PROPERTY_DESCRIPTION,
                     "Job Desc Max length rule") { Parameters = new object[] { 255 } });

            // Contact
            this.Add(
                new BusinessRule(
                    CommonBusinessRules.StringMaxLength,
                    Severity.Error,
                    PROPERTY_CONTACT,
                     "Job Contact Max length rule") { Parameters = new object[] { 30 } });

            // Manager
            this.Add(
                new BusinessRule(
                    CommonBusinessRules.StringMaxLength,
                    Severity.Error,
                    PROPERTY_MANAGER,
                     "Job Manager Max length rule") { Parameters = new object[] { 30 } });

            // Is Header
            this.Add(
                new BusinessRule(
                    JobValidation.ValidationJobHeader,
                    Severity.Error,
                    PROPERTY_ISHEADER,
                    "invalid Job Header/Detail status rule"));

            //Detail job should have no sub jobs
            this.Add(
               new BusinessRule(
                   JobValidation.ValidationJobDetailHasNoChildren,
                   Severity.Error,
                   PROPERTY_ISHEADER,
                   "Detail job cannot have sub jobs"));


            // ParentJobId
            this.Add(
                new BusinessRule(
                    JobValidation.ValidationParentJobId,
                    Severity.Error,
                    PROPERTY_PARENTJOBID,
                    "Parent job invalid"));

            // Percent Complete
            this.Add(
                     new BusinessRule(
                         JobValidation.ValidateMinimumValue,
                         Severity.Error,
                         PROPERTY_PERCENT_COMPLETED,
                         "Percent completed minimum value is 0 for detail, -100 for header"));
            // This upper bound pairs with the minimum check above. Going by that rule's message,
            // the allowed range is 0 to 100 for a detail job and -100 to 100 for a header job. A
            // value of 100.5 fails here for either kind of job.
            this.Add(
                new BusinessRule(
                    CommonBusinessRules.DoubleMaxValue,
                    Severity.Error,
                    PROPERTY_PERCENT_COMPLETED,
                    "Percent completed must not be greater than 100%") { Parameters = new object[] { 100 } });
            // This is the third rule on PercentCompleted. It is separate from the range checks,
            // which look only at the value itself. Going by its message, it rejects a change to
            // percent complete on a header job even when the new value is within range.
            this.Add(
                new BusinessRule(
                    JobValidation.ValidationPercentComplete,
                    Severity.Error,
                    PROPERTY_PERCENT_COMPLETED,
                    "Can't change percent complete for header"));

            //Customer Cards
            this.Add(
                new BusinessRule(
                    JobValidation.ValidationCustomerCardID,
                    Severity.Error,
                    PROPERTY_CUSTOMERCARDID,
                    "Only Customer Cards are allowed"));
        }
    }
}
