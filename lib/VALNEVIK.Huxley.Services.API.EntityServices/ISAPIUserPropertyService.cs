/*
 * Extends the user property service with a lookup by user and name and with batch insert and
 * update, all within the data session passed as uow.
 */
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Core;

namespace VALNEVIK.Huxley.Services.API.EntityServices
{
    public interface ISAPIUserPropertyService : IUserPropertyService
    {
        /// <summary>
        /// Finds a property by the user's id together with the property name.
        /// </summary>
        IUserProperty GetPropertyByUserAndName(IDataSession uow, int userId, string propertyName);

        /// <summary>
        /// Inserts a list and returns a list; the update method below has the same shape.
        /// </summary>
        IList<IUserProperty> InsertProperties(IDataSession uow, IList<IUserProperty> userProperties);

        IList<IUserProperty> UpdateProperties(IDataSession uow, IList<IUserProperty> userProperties);
    }
}
