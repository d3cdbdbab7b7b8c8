using System;
using System.Collections.Generic;
using System.Linq;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.BusinessLayer.API.Repositories;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.DataAccessLayer;
using VALNEVIK.Huxley.Services.API.Entities;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    /// <summary>
    /// The company properties, whatever their value type.
    /// </summary>
    public class CompanyPropertyRepository : ICompanyPropertyRepository
    {
        private static Table<CompanyProperty> Table(IUnitOfWork uow)
        {
            return ((HuxleyDataContext)uow).GetTable<CompanyProperty>();
        }

        public ICompanyProperty GetPropertyByName(IUnitOfWork uow, string name)
        {
            return Table(uow).FirstOrDefault(p => p.Name == name);
        }

        public IEnumerable<ICompanyProperty> GetAllProperties(IUnitOfWork uow)
        {
            return Table(uow).OrderBy(p => p.Name);
        }

        public ICompanyPropertyInt GetNewCompanyPropertyInt(IUnitOfWork uow, string name, int value)
        {
            return new CompanyPropertyInt { Name = name, Value = value };
        }

        public ICompanyPropertyString GetNewCompanyPropertyString(IUnitOfWork uow, string name, string value)
        {
            return new CompanyPropertyString { Name = name, Value = value };
        }

        public ICompanyPropertyBool GetNewCompanyPropertyBool(IUnitOfWork uow, string name, bool value)
        {
            return new CompanyPropertyBool { Name = name, Value = value };
        }

        public ICompanyPropertyDateTime GetNewCompanyPropertyDateTime(IUnitOfWork uow, string name, DateTime value)
        {
            return new CompanyPropertyDateTime { Name = name, Value = value };
        }

        public ICompanyPropertyFloat GetNewCompanyPropertyFloat(IUnitOfWork uow, string name, float value)
        {
            return new CompanyPropertyFloat { Name = name, Value = value };
        }

        public ISAPICompanyProperty GetNewItem()
        {
            return new CompanyPropertyString();
        }

        public IQueryable<ISAPICompanyProperty> GetAllItemsE(IUnitOfWork uow)
        {
            return Table(uow);
        }

        public IEnumerable<ISAPICompanyProperty> GetMultipleItemsById(IUnitOfWork uow, IEnumerable<int> ids)
        {
            var list = ids.ToList();
            return Table(uow).Where(p => list.Contains(p.RecordID));
        }

        public int ItemCount(VALNEVIK.Huxley.API.Core.IDataSession ds)
        {
            return ((HuxleyDataContext)ds).GetTable<CompanyProperty>().Count();
        }

        public bool ItemExists(IUnitOfWork uow, int id)
        {
            return Table(uow).Any(p => p.RecordID == id);
        }

        public ISAPICompanyProperty GetItemById(IUnitOfWork uow, int id)
        {
            return Table(uow).FirstOrDefault(p => p.RecordID == id);
        }

        public ISAPICompanyProperty GetItemById(IUnitOfWork uow, bool attachToContext, int id)
        {
            return GetItemById(uow, id);
        }

        /// <summary>
        /// Attaching a property that has a record id marks it changed, so SubmitChanges writes it.
        /// </summary>
        public void Attach(IUnitOfWork uow, ISAPICompanyProperty item)
        {
            ((HuxleyDataContext)uow).Update((CompanyProperty)item);
        }

        public void Insert(IUnitOfWork uow, ISAPICompanyProperty item)
        {
            Table(uow).InsertOnSubmit((CompanyProperty)item);
        }

        public void Update(IUnitOfWork uow, ISAPICompanyProperty item)
        {
            ((HuxleyDataContext)uow).Update((CompanyProperty)item);
        }

        public void Delete(IUnitOfWork uow, ISAPICompanyProperty item)
        {
            Table(uow).DeleteOnSubmit((CompanyProperty)item);
        }
    }
}
