/*
 * Declares the user property repository. Properties are typed and stored per user and name. They
 * can be read one at a time or all at once, and deleted per user. One factory exists for each
 * value type: int, string, bool, DateTime and float.
 */
using System;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    public interface IUserPropertyRepository : IRepository<ISAPIUserProperty>
    {
        void DeleteByUser(IUnitOfWork uow, int userId);

        /// <summary>
        /// Looks up by name alone, with no user id, unlike GetPropertyByUserAndName below.
        /// </summary>
        IUserProperty GetPropertyByName(IUnitOfWork uow, string name);

        IUserProperty GetPropertyByUserAndName(IUnitOfWork uow, int userId, string name);

        IEnumerable<IUserProperty> GetAllProperties(IUnitOfWork uow, int userId);

        /// <summary>
        /// Each factory takes a unit of work with the name, user id and value, and returns the
        /// interface for its value type.
        /// </summary>
        IUserPropertyInt GetNewUserPropertyInt(IUnitOfWork uow, string name, int userId, int value);

        IUserPropertyString GetNewUserPropertyString(IUnitOfWork uow, string name, int userId, string value);

        IUserPropertyBool GetNewUserPropertyBool(IUnitOfWork uow, string name, int userId, bool value);

        IUserPropertyDateTime GetNewUserPropertyDateTime(IUnitOfWork uow, string name, int userId, DateTime value);

        IUserPropertyFloat GetNewUserPropertyFloat(IUnitOfWork uow, string name, int userId, float value);
    }
}
