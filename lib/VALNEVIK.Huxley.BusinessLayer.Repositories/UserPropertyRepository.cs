/*
 * Stores named per-user properties, each typed by its subclass (int, string, bool, DateTime,
 * float). Lookups go by name, or by user and name. The GetNew methods build unsaved instances of
 * the typed subclasses. DeleteByUser queues every property of one user for removal, and Attach
 * marks an existing property updated on the data context.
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
    /// The user properties, whatever their value type.
    /// </summary>
    public class UserPropertyRepository : RepositoryBase<UserProperty, ISAPIUserProperty>, IUserPropertyRepository, IRepository<ISAPIUserProperty>
    {
        public void DeleteByUser(IUnitOfWork uow, int userId)
        {
            // The user's rows are loaded with ToList and only queued for deletion here, not
            // removed yet.
            Table(uow).DeleteAllOnSubmit(Table(uow).Where(p => p.UserId == userId).ToList());
        }

        public IUserProperty GetPropertyByName(IUnitOfWork uow, string name)
        {
            // This searches across all users; ordering by RecordID means the lowest-id match wins
            // when several users have a property with that name.
            return Table(uow).OrderBy(p => p.RecordID).FirstOrDefault(p => p.Name == name);
        }

        public IUserProperty GetPropertyByUserAndName(IUnitOfWork uow, int userId, string name)
        {
            return Table(uow).FirstOrDefault(p => p.UserId == userId && p.Name == name);
        }

        public IEnumerable<IUserProperty> GetAllProperties(IUnitOfWork uow, int userId)
        {
            // Returns the query itself, not a list, so it runs each time the result is enumerated
            // and needs the unit of work to still be usable then.
            return Table(uow).Where(p => p.UserId == userId).OrderBy(p => p.Name);
        }

        public IUserPropertyInt GetNewUserPropertyInt(IUnitOfWork uow, string name, int userId, int value)
        {
            // The property is only built, not added to any table; saving it takes a separate
            // insert.
            return new UserPropertyInt { Name = name, UserId = userId, Value = value };
        }

        public IUserPropertyString GetNewUserPropertyString(IUnitOfWork uow, string name, int userId, string value)
        {
            return new UserPropertyString { Name = name, UserId = userId, Value = value };
        }

        public IUserPropertyBool GetNewUserPropertyBool(IUnitOfWork uow, string name, int userId, bool value)
        {
            return new UserPropertyBool { Name = name, UserId = userId, Value = value };
        }

        public IUserPropertyDateTime GetNewUserPropertyDateTime(IUnitOfWork uow, string name, int userId, DateTime value)
        {
            return new UserPropertyDateTime { Name = name, UserId = userId, Value = value };
        }

        public IUserPropertyFloat GetNewUserPropertyFloat(IUnitOfWork uow, string name, int userId, float value)
        {
            return new UserPropertyFloat { Name = name, UserId = userId, Value = value };
        }

        /// <summary>
        /// Attaching a saved property marks it changed, so SubmitChanges writes it.
        /// </summary>
        public new void Attach(IUnitOfWork uow, ISAPIUserProperty item)
        {
            ((HuxleyDataContext)uow).Update((UserProperty)item);
        }
    }
}
