using System.Collections.Generic;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.Core;

namespace VALNEVIK.Huxley.Services.API.Validation
{
    /// <summary>
    /// What the rules of one validation run share: the company file, the objects already read (by type and id),
    /// and values cached under a key.
    /// </summary>
    public interface IValidationContext
    {
        IIntCompanyFile CompanyFile { get; }

        IApplication Application { get; }

        bool IgnoreWarnings { get; set; }

        /// <summary>
        /// The company file's preferences, read once for the run.
        /// </summary>
        IIntCompanyPreferences Preferences { get; }

        IAccountingProperties AccountingProperties { get; }

        /// <summary>
        /// The company file's default (linked) accounts, read once for the run.
        /// </summary>
        IEnumerable<IDefaultAccountSetting> DefaultAccounts { get; }

        /// <summary>
        /// The preferences of the user logged in to the company file (null when nobody is).
        /// </summary>
        IUserPreferences UserPreferences { get; }

        /// <summary>
        /// The summary of the accounts tree (type, header...), read once for the run.
        /// </summary>
        IEnumerable<VALNEVIK.Huxley.Services.API.Entities.IAccountTreeNodeSummary> AccountTreeSummary { get; }

        TEntity GetObjectById<TService, TEntity>(IDataSession dataSession, int id)
            where TService : IIntBusinessObjectService<TEntity>
            where TEntity : class, IAggregateRoot;

        /// <summary>The object with the id; none for no id.</summary>
        TEntity GetObjectById<TService, TEntity>(IDataSession dataSession, int? id)
            where TService : IIntBusinessObjectService<TEntity>
            where TEntity : class, IAggregateRoot;

        bool ItemExists<TService, TEntity>(IDataSession dataSession, int id)
            where TService : IIntBusinessObjectService<TEntity>
            where TEntity : class, IAggregateRoot;

        T GetService<T>();

        bool TryGetFromCache(string key, out object value);

        bool TryGetFromCache<T>(string key, out T value);

        void SaveInCache(string key, object value);

        void InjectObjectIntoContext(object entity);

        void InjectObjectExistsIntoContext<TEntity>(int id, bool exists);
    }
}
