using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API;
using VALNEVIK.Huxley.API.Configuration;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.ExportFunctions;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.ServiceModel;
using VALNEVIK.Huxley.Services.API.Core.Validation;
using VALNEVIK.Huxley.Services.API.Entities;
using VALNEVIK.Huxley.Services.API.EntityServices;
using VALNEVIK.Huxley.Services.API.Queries.Card;
using VALNEVIK.Huxley.Services.Core;
using VALNEVIK.Huxley.ValidationFramework;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;

namespace VALNEVIK.Huxley.Services.Entities
{
    /// <summary>
    /// This class acts as a service object containing methods for acting on Comment objects.
    /// </summary>
    [RegisterProfiledType(typeof(ICommentService), ProductCode.All | ProductCode.ClientLite, ComplianceRegion.All)]
    [EndpointContract(typeof(IIntCommentService))]
    public class CommentService : BusinessObjectService<IComment, ISAPIComment>, IIntCommentService, ICommentService
    {
        /// <summary>
        /// Initialises a new instance of <see cref="CommentService"/>.
        /// </summary>
        /// <param name="cf">A valid reference to an active company file.</param>
        public CommentService(ICompanyFile cf)
            : base(cf)
        {
        }

        /// <summary>
        /// Provides an opportinity to perform any validation before attempting to delete an item in the the domain.
        /// </summary>
        /// <param name="ds">A valid reference to an object that represents the data session (e.g. unit of work).</param>
        /// <param name="itemToDelete">The application object to be deleted.</param>
        /// <returns>An collection that describes any issues that may prevent deletion.</returns>
        protected override IEnumerable<IValidationResult> PerformDeleteValidation(IDataSession ds, IComment itemToDelete)
        {
            var validationResults = new List <IValidationResult>();
            // A card that still refers to this comment gives a warning; on a confirmed delete the
            // card links are cleared in OnBeforeItemDelete.
            if (IsCommentReferencedByCard(ds, itemToDelete.Id))
            {
                validationResults.Add(new ValidationResult
                    {
                        BusinessObject = itemToDelete,
                        Code = ValidationCodes.RecordHasOtherReferences,
                        Severity = Severity.Warning
                    });
            }
            return validationResults;
        }

        /// <summary>
        /// Check if a comment is be referenced for a card record.
        /// </summary>
        private bool IsCommentReferencedByCard(IDataSession ds, int commentId)
        {
            var cardService = CompanyFile.Application.CreateService<ICardService>(CompanyFile) as ISAPICardService;
            // If the card service does not implement ISAPICardService, the comment is treated as
            // unreferenced and deletion is not blocked.
            return cardService != null && cardService.GetCardByCommentId(ds, commentId).Count() > 0;
        }

        /// <summary>
        /// Performs any additional processing a that needs to occur before deleting a unit of the domain.
        /// </summary>
        /// <param name="ds">A valid reference to an object that represents the data session (e.g. unit of work).</param>
        /// <param name="itemToDelete">The application object to be deleted.</param>
        protected override void OnBeforeItemDelete(IDataSession ds, IComment itemToDelete)
        {
            // Card links to the comment are cleared before the delete. This runs in the same data
            // session as the delete.
            var cardService = CompanyFile.Application.CreateService<ICardService>(CompanyFile) as ISAPICardService;
            // When the cast fails, no links are cleared and the delete goes ahead.
            if (cardService != null)
            {
                cardService.RemoveReferenceToCommentIdForAllCards(ds, itemToDelete.Id);
            }
        }
    }
}
