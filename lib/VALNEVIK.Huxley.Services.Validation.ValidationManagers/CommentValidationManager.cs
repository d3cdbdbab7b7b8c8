/*
 * Sets up a ValidationManager for IComment, passing the company file to the base class and then
 * adding the Rules of a fresh rule collection.
 */
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.Validation.RuleCollections;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.ValidationManagers
{
    /// <summary>
    /// Runs the rules of CommentRuleCollection on IComment.
    /// </summary>
    [RegisterHuxleyValidationManager(typeof(IComment))]
    public class CommentValidationManager : ValidationManager<IComment>
    {
        /// <summary>
        /// The base constructor takes the company file and runs first.
        /// </summary>
        public CommentValidationManager(ICompanyFile companyFile)
            : base(companyFile)
        {
            // Each instance builds its own collection and adds its Rules once.
            AddBusinessRules(new CommentRuleCollection().Rules);
        }
    }
}
