/*
 * Declares the repository of custom forms, found by name with a type or a category, by type, by
 * one or several categories, or all; the type and category filters are nullable ints.
 */
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Core;
using System.Collections.Generic;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.API.Repositories
{
    public interface ICustomFormRepository : IRepository<ISAPICustomForm>
    {
        ICustomForm GetCustomFormByNameAndType(IUnitOfWork uow, string formName, int? formType);

        IEnumerable<ICustomForm> GetCustomFormsByType(IUnitOfWork uow, int? formType);

        IEnumerable<ICustomForm> GetCustomFormsByCategory(IUnitOfWork uow, int? formCategory);

        /// <summary>
        /// This overload matches a set of categories at once.
        /// </summary>
        IEnumerable<ICustomForm> GetCustomFormsByCategory(IUnitOfWork uow, IEnumerable<int?> formCategories);

        IEnumerable<ICustomForm> GetAllCustomForms(IUnitOfWork uow);

        IEnumerable<ICustomForm> GetCustomFormsByNameAndCategory(IUnitOfWork uow, string formName, int? formCategory);

    }
}
