using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.BusinessLayer.Core;

namespace VALNEVIK.Huxley.Services.Core
{
    /// <summary>
    /// The other half of BusinessObjectService: the validated update that the update paths share.
    /// </summary>
    public partial class BusinessObjectService<TAggregateRoot, TINT>
    {
        /// <summary>
        /// The items attached to the data session's unit of work.
        /// </summary>
        protected IEnumerable<TAggregateRoot> AttachItems(IDataSession ds, params TAggregateRoot[] items)
        {
            return AttachItems((IUnitOfWork)ds, (IEnumerable<TAggregateRoot>)items);
        }

        /// <summary>
        /// Validates the item (an Error throws HuxleyValidationException), then updates it in the repository
        /// between OnUpdateItem and OnAfterItemUpdated. Warnings come back in validationResults; whether they
        /// stop the batch is the caller's decision, which ignoreWarnings carries.
        /// </summary>
        protected TAggregateRoot ValidateAndUpdateItem(IDataSession ds, TINT item, out IEnumerable<IValidationResult> validationResults, bool ignoreWarnings)
        {
            PerformUpdateValidation(ds, item, out validationResults);
            OnUpdateItem(ds, item);
            UpdateItemToRepository((IUnitOfWork)ds, item);
            OnAfterItemUpdated(ds, item);
            return item;
        }

        /// <summary>
        /// Inserts the item in the caller's data session: validated unless validate is false, warnings stopping
        /// the insert unless ignoreWarnings. Every insert here runs all of its steps in the caller's session, so
        /// transactional asks for nothing more.
        /// </summary>
        protected internal TAggregateRoot InsertItem(IDataSession ds, TAggregateRoot item, bool ignoreWarnings,
            out IEnumerable<IValidationResult> validationResults, bool? validate = null, bool? transactional = null)
        {
            return InsertItem(ds, item, validate ?? true, out validationResults, ignoreWarnings);
        }
    }
}
