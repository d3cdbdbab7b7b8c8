/*
 * Reads company properties by name or all at once, and builds new properties typed by value: int,
 * string, bool, date and time, or float. Every lookup reads the one CompanyProperty table, so
 * typed properties come back through the same queries.
 */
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
    public class CompanyPropertyRepository : RepositoryBase<CompanyProperty, ISAPICompanyProperty>, ICompanyPropertyRepository, IRepository<ISAPICompanyProperty>
    {
        /// <summary>
        /// Lookups in this class call this method, which reads the CompanyProperty table through
        /// GetTable.
        /// </summary>
        private static Table<CompanyProperty> Table(IUnitOfWork uow)
        {
            return ((HuxleyDataContext)uow).GetTable<CompanyProperty>();
        }

        public ICompanyProperty GetPropertyByName(IUnitOfWork uow, string name)
        {
            // The result is null when no property has this name; if several share it, the first
            // one returned is used.
            return Table(uow).FirstOrDefault(p => p.Name == name);
        }

        public IEnumerable<ICompanyProperty> GetAllProperties(IUnitOfWork uow)
        {
            // The ordered query is returned without ToList, so it runs each time it is enumerated
            // and needs the unit of work still open.
            return Table(uow).OrderBy(p => p.Name);
        }

        public ICompanyPropertyInt GetNewCompanyPropertyInt(IUnitOfWork uow, string name, int value)
        {
            // These factories only build unsaved properties, and nothing is added to the table.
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

        /// <summary>
        /// Attaching a property that has a record id marks it changed, so SubmitChanges writes it.
        /// </summary>
        public new void Attach(IUnitOfWork uow, ISAPICompanyProperty item)
        {
            ((HuxleyDataContext)uow).Update((CompanyProperty)item);
        }
    }
}
