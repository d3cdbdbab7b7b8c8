/*
 * Adds typed create, read, insert and update calls for one aggregate-root type T to the id-based
 * counting and deleting of IBusinessObjectServiceBase. Each insert and update comes in two forms:
 * one returns only the items, the other also hands back validation results through an out
 * parameter. GetItemById has an overload with a flag for attaching the item to the context.
 */
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Core.Validation;

namespace VALNEVIK.Huxley.API.Services.Core
{
    /// <summary>
    /// Creates, reads, saves and deletes the aggregates of one type.
    /// </summary>
    public interface IBusinessObjectService<T> : IBusinessObjectServiceBase, IDeletingService
        where T : class, IAggregateRoot
    {
        T GetNewItem();

        IEnumerable<T> GetAllItems();

        T GetItemById(int id);

        T GetItemById(int id, bool attachToContext);

        IEnumerable<T> GetMultipleItemsById(IEnumerable<int> ids);

        T UpdateItem(T item);

        T UpdateItem(T item, out IEnumerable<IValidationResult> validationResults);

        IEnumerable<T> UpdateItems(IEnumerable<T> items);

        IEnumerable<T> UpdateItems(IEnumerable<T> items, out IEnumerable<IValidationResult> validationResults);

        T InsertItem(T item);

        T InsertItem(T item, out IEnumerable<IValidationResult> validationResults);

        IEnumerable<T> InsertItems(IEnumerable<T> items);

        IEnumerable<T> InsertItems(IEnumerable<T> items, out IEnumerable<IValidationResult> validationResults);

        /// <summary>
        /// Accepts any IAggregateRoot, not only T.
        /// </summary>
        IEnumerable<IValidationResult> ValidateAggregate(IAggregateRoot entity);
    }
}
