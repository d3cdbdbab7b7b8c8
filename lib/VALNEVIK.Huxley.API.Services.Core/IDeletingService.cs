using VALNEVIK.Huxley.API.Core.Validation;
using System.Collections.Generic;
namespace VALNEVIK.Huxley.API.Services.Core
{
    /// <summary>
    /// A service that deletes items by id.
    /// </summary>
    public interface IDeletingService
    {
        void DeleteItem(int itemToDelete);

        bool DeleteItem(int itemToDelete, out IEnumerable<IValidationResult> results);
    }
}
