/*
 * Manages named, typed properties held per user. A property is looked up by name alone, by name
 * for the current user, or by user id and name, and GetAllProperties lists those of one user.
 * Lists here are IList rather than IEnumerable, and each GetNew factory also takes the user id.
 */
using System;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Entities;

namespace VALNEVIK.Huxley.API.Services.Core
{
    public interface IUserPropertyService : IService
    {
        IUserProperty GetPropertyByName(string propertyName);

        IUserProperty GetPropertyByCurrentUserAndName(string propertyName);

        IUserProperty GetPropertyByUserAndName(int userId, string propertyName);

        IList<IUserProperty> GetAllProperties(int userId);

        IUserProperty InsertProperty(IUserProperty userProperty);

        IList<IUserProperty> InsertProperties(IList<IUserProperty> userProperties);

        IUserProperty UpdateProperty(IUserProperty userProperty);

        IList<IUserProperty> UpdateProperties(IList<IUserProperty> userProperties);

        /// <summary>
        /// Takes only the property name, with no user id.
        /// </summary>
        void DeleteProperty(string propertyName);

        IUserPropertyInt GetNewUserPropertyInt(string name, int userId, int value);

        IUserPropertyString GetNewUserPropertyString(string name, int userId, string value);

        IUserPropertyBool GetNewUserPropertyBool(string name, int userId, bool value);

        IUserPropertyDateTime GetNewUserPropertyDateTime(string name, int userId, DateTime value);

        IUserPropertyFloat GetNewUserPropertyFloat(string name, int userId, float value);
    }
}
