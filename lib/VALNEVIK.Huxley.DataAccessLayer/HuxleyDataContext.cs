using System;
using System.Data.Common;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Storage;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.BusinessLayer.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.DataAccessLayer.Data;
using VALNEVIK.Huxley.Services.API.Core;

namespace VALNEVIK.Huxley.DataAccessLayer
{
    /// <summary>
    /// The company file's database as a unit of work: EF Core on SQLite, with the LINQ to SQL shaped members
    /// that the services call. Every entity class (an EntityBase in this assembly) is a table of its own name.
    /// All the contexts of a company file share its connection, and join the transaction that a
    /// HuxleyTransactionScope holds on it.
    /// </summary>
    public class HuxleyDataContext : DbContext, IUnitOfWork, IDataContext, VALNEVIK.Huxley.BusinessLayer.API.Core.IDbContext, VALNEVIK.Huxley.DataAccessLayer.Data.ISubmittableContext,
        IDynamicQueryContext
    {
        private static readonly Type[] EntityTypes = typeof(EntityBase).Assembly.GetTypes()
            .Where(t => t.IsClass && !t.IsAbstract && !t.IsGenericTypeDefinition && typeof(EntityBase).IsAssignableFrom(t))
            .ToArray();

        /// <summary>
        /// One interceptor for every context, so that EF Core builds its services once.
        /// </summary>
        private static readonly RecordIdQueryInterceptor RecordIds = new RecordIdQueryInterceptor();

        private readonly ISAPIConnection _connection;

        public HuxleyDataContext(ISAPIConnection connection, bool readOnly)
            : base(new DbContextOptionsBuilder<HuxleyDataContext>().UseSqlite(connection.DbConnection).AddInterceptors(RecordIds).Options)
        {
            _connection = connection;
            ReadOnly = readOnly;
            if (connection.CurrentTransaction != null)
            {
                Database.UseTransaction(connection.CurrentTransaction);
            }
            // A record read from the database keeps the values it was read with (its Tracked... properties).
            ChangeTracker.Tracked += (sender, e) =>
            {
                if (e.FromQuery && e.Entry.Entity is IOriginalValueTracking tracking)
                {
                    tracking.AcceptOriginalValues();
                }
            };
        }

        public bool ReadOnly { get; }

        public DbConnection Connection => _connection.DbConnection;

        public Memoizer Memoizer { get; } = new Memoizer();

        /// <summary>
        /// Whether reads of this session may be answered from what it has already read.
        /// </summary>
        public bool CachingEnabled { get; set; } = true;

        public bool IsCloseAYearPairollFlow { get; set; }

        public Table<T> GetTable<T>() where T : class
        {
            return new Table<T>(Set<T>());
        }

        public IQueryable<T> GetTable<T>(bool trackChanges) where T : class
        {
            return trackChanges ? Set<T>() : Set<T>().AsNoTracking();
        }

        /// <summary>
        /// What the next submit will insert, update and delete, from the change tracker.
        /// </summary>
        public ChangeSet GetChangeSet()
        {
            ChangeTracker.DetectChanges();
            var entries = ChangeTracker.Entries().ToList();
            return new ChangeSet(
                entries.Where(e => e.State == EntityState.Added).Select(e => e.Entity).ToList(),
                entries.Where(e => e.State == EntityState.Modified).Select(e => e.Entity).ToList(),
                entries.Where(e => e.State == EntityState.Deleted).Select(e => e.Entity).ToList());
        }

        public void ReloadDeletedEntities()
        {
            foreach (var entry in ChangeTracker.Entries().Where(e => e.State == EntityState.Deleted).ToList())
            {
                entry.Reload();
            }
        }

        public bool SubmitChanges()
        {
            // A unit of work opened before a transaction scope began (or kept after it ended) writes in the
            // connection's current transaction, if any.
            var current = _connection.CurrentTransaction;
            if (Database.CurrentTransaction?.GetDbTransaction() != current)
            {
                Database.UseTransaction(current);
            }
            SaveChanges();
            return true;
        }

        /// <summary>
        /// Runs the SQL on the company file's connection, in the transaction that the connection holds.
        /// </summary>
        public System.Collections.Generic.IEnumerable<T> ExecuteQuery<T>(string sql, object parameters)
        {
            return global::Dapper.SqlMapper.Query<T>(Connection, sql, parameters, _connection.CurrentTransaction).ToList();
        }

        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            foreach (var type in EntityTypes)
            {
                modelBuilder.Entity(type).ToTable(type.Name);
            }
            foreach (var type in EntityTypes)
            {
                foreach (var property in type.GetProperties().Where(p => p.IsDefined(typeof(IncludeWithParentAttribute), true)))
                {
                    if (property.DeclaringType == type || !EntityTypes.Contains(property.DeclaringType))
                    {
                        modelBuilder.Entity(type).Navigation(property.Name).AutoInclude();
                    }
                }
            }


            // What an entity type needs beyond the conventions (an aggregate's parts loaded with it...).
            modelBuilder.ApplyConfigurationsFromAssembly(typeof(EntityBase).Assembly);
        }
    }
}
