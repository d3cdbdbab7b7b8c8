using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core.Validation;

namespace VALNEVIK.Huxley.API.Services.Core
{
    /// <summary>
    /// What every business-object service does whatever its type: count and delete by id.
    /// </summary>
    public interface IBusinessObjectServiceBase : IService, IValidator, IDeletingService
    {
        int ItemCount();

        bool ItemExists(int id);

        void DeleteItem(int itemToDelete);

        bool DeleteItem(int itemId, out IEnumerable<IValidationResult> results);

        bool DeleteItems(IEnumerable<int> items);

        bool DeleteItems(IEnumerable<int> items, out IEnumerable<IValidationResult> results);
    }
}
