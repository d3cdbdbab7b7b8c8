/*
 * Declares the session-bound read, insert, update, delete and existence calls for one aggregate
 * root type, alongside the validator interfaces it inherits. The overloads differ in a validation
 * flag and in whether validation results come back through an out parameter.
 */
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;
using VALNEVIK.Huxley.API.Services.Core;
using VALNEVIK.Huxley.Services.API.Validation;

namespace VALNEVIK.Huxley.Services.API.Core
{
    /// <summary>
    /// The service side of a business-object service: the same work inside a data session that the caller holds.
    /// </summary>
    public interface ISAPIBusinessObjectService<T> : IIntBusinessObjectService<T>, ISAPIAggregateValidatingService, IAggregateValidator
        where T : class, IAggregateRoot
    {
        /// <summary>
        /// Each member takes the data session as its first argument, so a caller can run several of
        /// these calls in one session.
        /// </summary>
        IEnumerable<T> GetAllItems(IDataSession ds);

        T GetItemById(IDataSession ds, int id);

        IEnumerable<T> GetMultipleItemsById(IDataSession ds, IEnumerable<int> ids);

        T UpdateItem(IDataSession ds, T item);

        T UpdateItem(IDataSession ds, T item, bool validateItem);

        T UpdateItem(IDataSession ds, T item, out IEnumerable<IValidationResult> validationResults);

        /// <summary>
        /// Takes both an out parameter for validation results and a flag named ignoreValidation.
        /// </summary>
        T UpdateItem(IDataSession ds, T item, out IEnumerable<IValidationResult> validationResults, bool ignoreValidation);

        T InsertItem(IDataSession ds, T item);

        T InsertItem(IDataSession ds, T item, bool validateItem);

        T InsertItem(IDataSession ds, T item, bool validateItem, out IEnumerable<IValidationResult> validationResults);

        IEnumerable<T> InsertItems(IDataSession ds, IEnumerable<T> items);

        IEnumerable<T> InsertItems(IDataSession ds, IEnumerable<T> items, out IEnumerable<IValidationResult> validationResults);

        /// <summary>
        /// Delete comes in two forms: by id or by the item itself, each with a bool result and an
        /// optional out parameter for validation results.
        /// </summary>
        bool DeleteItem(IDataSession ds, int itemId);

        bool DeleteItem(IDataSession ds, int itemId, out IEnumerable<IValidationResult> results);

        bool DeleteItem(IDataSession ds, T item);

        bool DeleteItem(IDataSession ds, T item, out IEnumerable<IValidationResult> validationResults);

        bool ItemExists(IDataSession ds, int id);
    }
}
