/*
 * Manages named, typed company properties. A property is looked up by a name string or by a
 * KnownCompanyProperty value, and GetPropertyName gives the name for such a value. The GetNew
 * factories build an int, string, bool, DateTime or float property from a name and a value, each
 * returning its typed subinterface. Insert, update and get work on the base ICompanyProperty.
 */
using System;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Enums;

namespace VALNEVIK.Huxley.API.Services.Core
{
    public interface ICompanyPropertyService : IService
    {
        ICompanyProperty UpdateProperty(ICompanyProperty companyProperty);

        IEnumerable<ICompanyProperty> UpdateProperties(IEnumerable<ICompanyProperty> companyProperties);

        ICompanyProperty GetPropertyByName(string propertyName);

        IEnumerable<ICompanyProperty> GetAllProperties();

        ICompanyProperty InsertProperty(ICompanyProperty companyProperty);

        IEnumerable<ICompanyProperty> InsertProperties(IEnumerable<ICompanyProperty> companyProperties);

        /// <summary>
        /// Deletes by property name, not by property object.
        /// </summary>
        void DeleteProperty(string companyPropertyName);

        ICompanyPropertyInt GetNewCompanyPropertyInt(string name, int value);

        ICompanyPropertyString GetNewCompanyPropertyString(string name, string value);

        ICompanyPropertyBool GetNewCompanyPropertyBool(string name, bool value);

        ICompanyPropertyDateTime GetNewCompanyPropertyDateTime(string name, DateTime value);

        ICompanyPropertyFloat GetNewCompanyPropertyFloat(string name, float value);

        ICompanyProperty GetProperty(KnownCompanyProperty companyProperty);

        string GetPropertyName(KnownCompanyProperty companyProperty);
    }
}
