/*
 * Registers five error rules on a comment's Description: required, maximum length, unique, and no
 * leading or trailing spaces. Each failure gives its own message.
 */
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.Validation.Core;
using VALNEVIK.Huxley.Services.Validation.EntityValidation;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.RuleCollections
{
    public class CommentRuleCollection : RuleCollection<IComment>
    {
        /// <summary>
        /// Every rule in this collection targets this single property name.
        /// </summary>
        private const string PROPERTY_COMMENT_DESCRIPTION = "Description";

        public CommentRuleCollection()
        {
            Add(new BusinessRule(CommonBusinessRules.StringRequired, Severity.Error, PROPERTY_COMMENT_DESCRIPTION, "Please enter a comment."));
            // No length is passed here; the 2000-character figure appears only in the message.
            Add(new BusinessRule(CommonBusinessRules.StringMaxLength, Severity.Error, PROPERTY_COMMENT_DESCRIPTION, "Comment description greater than 2000 characters."));
            // This is the only comment-specific check, from CommentValidation. The other four are
            // shared CommonBusinessRules.
            Add(new BusinessRule(CommentValidation.ValidateCommentDescriptionIsUnique, Severity.Error, PROPERTY_COMMENT_DESCRIPTION, "The comment is already in your list."));
            // Leading and trailing spaces are separate rules, so a description with both can fail
            // each one.
            Add(new BusinessRule(CommonBusinessRules.StringNoLeadingSpaces, Severity.Error, PROPERTY_COMMENT_DESCRIPTION, "A comment description cannot contain leading spaces."));
            Add(new BusinessRule(CommonBusinessRules.StringNoTrailingSpaces, Severity.Error, PROPERTY_COMMENT_DESCRIPTION, "A comment description cannot contain trailing spaces."));
        }
    }
}
