/*
 * Reads custom forms by name, type and category through the unit of work. Only the first method
 * returns one form; the others return every match, or the whole table, with no ToList call.
 */
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Core;
using System.Linq;
using System.Collections.Generic;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    public class CustomFormRepository : RepositoryBase<CustomForm, ISAPICustomForm>, ICustomFormRepository
    {
        public ICustomForm GetCustomFormByNameAndType(IUnitOfWork uow, string formName, int? formType)
        {
            // Returns null when no form has both the name and the type, and the first match when
            // several do.
            return Table(uow).FirstOrDefault(f => f.Name == formName && f.FormType == formType);
        }

        public IEnumerable<ICustomForm> GetCustomFormsByType(IUnitOfWork uow, int? formType)
        {
            return Table(uow).Where(f => f.FormType == formType);
        }

        public IEnumerable<ICustomForm> GetCustomFormsByCategory(IUnitOfWork uow, int? formCategory)
        {
            return Table(uow).Where(f => f.FormCategory == formCategory);
        }

        public IEnumerable<ICustomForm> GetCustomFormsByCategory(IUnitOfWork uow, IEnumerable<int?> formCategories)
        {
            // Copies the categories once, here, so the query's Contains checks a fixed list rather
            // than enumerating the caller's sequence again. An empty list matches no form.
            var categories = formCategories.ToList();
            return Table(uow).Where(f => categories.Contains(f.FormCategory));
        }

        public IEnumerable<ICustomForm> GetAllCustomForms(IUnitOfWork uow)
        {
            // Every form, with no filter and no order.
            return Table(uow);
        }

        public IEnumerable<ICustomForm> GetCustomFormsByNameAndCategory(IUnitOfWork uow, string formName, int? formCategory)
        {
            // Unlike GetCustomFormByNameAndType, this yields every form that has both the name and
            // the category, which may be several or none.
            return Table(uow).Where(f => f.Name == formName && f.FormCategory == formCategory);
        }
    }
}
