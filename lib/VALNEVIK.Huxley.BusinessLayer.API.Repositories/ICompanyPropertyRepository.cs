/*
 * Declares the repository of named company properties: lookup by name, a listing of all
 * properties, and typed factories for int, string, bool, date-time and float values.
 */
using System;
using System.Collections.Generic;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    public interface ICompanyPropertyRepository : IRepository<ISAPICompanyProperty>
    {
        ICompanyProperty GetPropertyByName(IUnitOfWork uow, string name);

        IEnumerable<ICompanyProperty> GetAllProperties(IUnitOfWork uow);

        /// <summary>
        /// Unlike most factories here, each typed factory takes a unit of work as well as the name
        /// and value.
        /// </summary>
        ICompanyPropertyInt GetNewCompanyPropertyInt(IUnitOfWork uow, string name, int value);

        ICompanyPropertyString GetNewCompanyPropertyString(IUnitOfWork uow, string name, string value);

        ICompanyPropertyBool GetNewCompanyPropertyBool(IUnitOfWork uow, string name, bool value);

        ICompanyPropertyDateTime GetNewCompanyPropertyDateTime(IUnitOfWork uow, string name, DateTime value);

        ICompanyPropertyFloat GetNewCompanyPropertyFloat(IUnitOfWork uow, string name, float value);
    }
}
