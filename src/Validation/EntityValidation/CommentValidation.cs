/*
 * Holds one rule that keeps comment descriptions unique within the company file.
 */
using System.Linq;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.ValidationFramework;

namespace VALNEVIK.Huxley.Services.Validation.EntityValidation
{
    public static class CommentValidation
    {
        /// <summary>
        /// Loads every comment through ICommentService and looks for one whose Description equals
        /// this one exactly, case-sensitively; a match with a different Id fails with
        /// DuplicateComment, while a match on the comment's own Id lets an edit save.
        /// </summary>
        public static bool ValidateCommentDescriptionIsUnique(object businessObject, BusinessRuleArgs e)
        {
            var comment = (IComment) businessObject;
            var duplicateComment = e.CompanyFile.Application.CreateService<VALNEVIK.Huxley.API.Services.Entities.ICommentService>(e.CompanyFile)
                .GetAllItems()
                .Where(c => c.Description == comment.Description)
                .SingleOrDefault();

            if (duplicateComment != null && duplicateComment.Id != comment.Id)
            {
                e.Result.Code = ValidationCodes.DuplicateComment;
                return false;
            }

            return true;
        }
    }
}
