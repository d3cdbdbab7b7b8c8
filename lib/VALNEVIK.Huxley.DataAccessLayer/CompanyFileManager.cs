/*
 * Creates, checks, upgrades and fills a SQLite company file. Each public database operation opens
 * its own Connection and closes it in a finally block. CreateDatabase builds the schema from the
 * data context's model and seeds the file with a version row, the administrator role, the primary
 * location, one linked-account setting per setting type, and the system user. The Insert methods
 * copy reference data tables into the matching entity tables. EnableFKConstraints then checks the
 * written rows against the foreign keys, unless DisableFKConstraints has turned that check off.
 * RunUpgradeProcess adds the tables, indexes and columns that an older file lacks and appends a
 * new version row.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.BusinessLayer.Entities;
using VALNEVIK.Huxley.BusinessLayer.Framework.Core;

namespace VALNEVIK.Huxley.DataAccessLayer
{
    /// <summary>
    /// Makes a local company file: a SQLite database whose schema is the data context's model, stamped with
    /// the schema version and feature set it was made with, and holding the product's own (system) roles and system user.
    /// Reference data arrives as data tables whose columns are named after the entity's properties; each row
    /// becomes a record, numbered in row order.
    /// </summary>
    public abstract class CompanyFileManager : ICompanyFileManager
    {
        private const string AdministratorRoleName = "Administrator";

        private const string SystemUserName = "(SYSTEM)";

        /// <summary>
        /// DisableFKConstraints sets this flag and EnableFKConstraints clears it. While it is set,
        /// InsertFKConstraints returns without checking anything.
        /// </summary>
        private bool _foreignKeysDisabled;

        protected CompanyFileManager(string filePath)
        {
            FilePath = filePath;
        }

        public string FilePath { get; }

        public bool DatabaseExists()
        {
            return File.Exists(FilePath);
        }

        /// <summary>
        /// EnsureCreated makes the schema from the model only when the database does not exist yet.
        /// A null applicationVersion is stored as "0.0".
        /// </summary>
        public void CreateDatabase(Version applicationVersion, long featureSetMask)
        {
            var connection = new Connection(FilePath);
            try
            {
                using (var context = new HuxleyDataContext(connection, false))
                {
                    context.Database.EnsureCreated();
                    context.Set<DbVersionInfo>().Add(new DbVersionInfo
                    {
                        SchemaMajorVersion = DatabaseSchemaVersion.Current,
                        SchemaMinorVersion = 0,
                        ApplicationVersion = (applicationVersion ?? new Version(0, 0)).ToString(),
                        FeatureSetMask = (int)featureSetMask,
                        DateCreated = DateTime.Now
                    });
                    // The role is kept in a variable because its Id is read after the first save.
                    var administratorRole = new Role { Name = AdministratorRoleName, SystemRoleId = VALNEVIK.Huxley.API.Enums.SystemRoleId.AdministratorRole };
                    context.Set<Role>().Add(administratorRole);
                    // The inventory services receive, sell and count stock at the default (primary) location.
                    context.Set<Location>().Add(new Location { Identifier = "PRIMARY", Name = "Primary Location", IsPrimary = true });
                    // One linked account setting a type, linking none yet: the company file service links them to the
                    // new chart (UpdateLinkedAccounts).
                    context.Set<VALNEVIK.Huxley.BusinessLayer.Core.DefaultAccountSetting>().AddRange(Enum.GetValues<DefaultAccountSettingType>().Distinct()
                        .Select(type => new VALNEVIK.Huxley.BusinessLayer.Core.DefaultAccountSetting { SettingType = type }));
                    // The first save writes the version row, role, location and settings, so
                    // administratorRole.Id holds the stored key before the user role below refers
                    // to it by RoleId.
                    context.SaveChanges();
                    // The fixed system user that the host logs in as (the import bridge), an administrator as
                    // IUserService.CreateSystemUser makes one.
                    context.Set<UserRole>().Add(new UserRole { User = new User { UserName = SystemUserName, Name = SystemUserName, IsSystem = true }, RoleId = administratorRole.Id });
                    // The second save writes the system user, which is added through the
                    // UserRole's navigation, together with its link to the administrator role.
                    context.SaveChanges();
                }
            }
            finally
            {
                // Closing the connection in finally releases the file whether creation succeeds or
                // throws.
                connection.Close();
            }
        }

        /// <summary>
        /// Only sets the flag; nothing is written to the file.
        /// </summary>
        public void DisableFKConstraints()
        {
            _foreignKeysDisabled = true;
        }

        /// <summary>
        /// The flag is cleared first so that the check below runs and reports any row written in
        /// the meantime that breaks a foreign key.
        /// </summary>
        public void EnableFKConstraints()
        {
            _foreignKeysDisabled = false;
            InsertFKConstraints();
        }

        /// <summary>
        /// The tables carry their foreign keys from creation; this checks that the data written meets them.
        /// </summary>
        public void InsertFKConstraints()
        {
            if (_foreignKeysDisabled)
            {
                return;
            }
            var connection = new Connection(FilePath);
            try
            {
                using (var command = connection.DbConnection.CreateCommand())
                {
                    // SQLite's foreign_key_check returns one row per broken reference: the child
                    // table, its rowid, the parent table and the key index. An empty result means
                    // every reference is met.
                    command.CommandText = "PRAGMA foreign_key_check";
                    using (var reader = command.ExecuteReader())
                    {
                        // Only the first violation row is read, and it becomes the exception
                        // message.
                        if (reader.Read())
                        {
                            // Column 1 is read with GetValue because SQLite leaves the rowid null
                            // for a table without rowids.
                            throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture,
                                "Record {0} of table {1} refers to a missing record of table {2}",
                                reader.GetValue(1), reader.GetString(0), reader.GetString(2)));
                        }
                    }
                }
            }
            finally
            {
                connection.Close();
            }
        }

        public void MarkAsReadOnly()
        {
            // The read-only flag is added to the file's existing attributes instead of replacing
            // them.
            File.SetAttributes(FilePath, File.GetAttributes(FilePath) | FileAttributes.ReadOnly);
        }

        public void InsertAccounts(DataTable accounts)
        {
            // Each Insert method names its table by its mapped name, and InsertRows looks the
            // entity up by that name.
            InsertRows("Account", accounts);
        }

        public void InsertTaxCodes(DataTable taxCodes)
        {
            InsertRows("TaxCode", taxCodes);
        }

        public void InsertCompanySettings(DataTable companySettings)
        {
            InsertRows("CompanySettings", companySettings);
        }

        public void InsertCompanyPreferences(DataTable companyPreferences)
        {
            InsertRows("CompanyPreferences", companyPreferences);
        }

        public void InsertCompanySendEmailProfile(DataTable companySendEmailProfile)
        {
            InsertRows("CompanySendEmailProfile", companySendEmailProfile);
        }

        /// <summary>
        /// Copies the file to its place; the file copied from stays until it is cleaned up (CleanUpTempFile).
        /// </summary>
        public void MoveTempFileToFinalLocation(string tempFilePath, string finalFilePath)
        {
            File.Copy(tempFilePath, finalFilePath);
        }

        public void RenameCompanyFile(string filePath, string newFilePath)
        {
            // As with File.Move, this throws when newFilePath already exists.
            File.Move(filePath, newFilePath);
        }

        public void CleanUpTempFile(string tempFilePath)
        {
            // A null, empty or already deleted path is ignored, so the call can be repeated.
            if (!string.IsNullOrEmpty(tempFilePath) && File.Exists(tempFilePath))
            {
                File.Delete(tempFilePath);
            }
        }

        /// <summary>
        /// Brings a company file of an older schema up to the target schema: the tables, indexes and columns of
        /// the data context's model that the file lacks are added, and the new schema and the application's version
        /// (on the licence row, where the file reports it) are recorded. A file of a newer schema cannot be brought
        /// down to an older one.
        /// </summary>
        public void RunUpgradeProcess(string filePath, int targetSchemaVersion)
        {
            // Works on the filePath argument rather than FilePath, so this manager can upgrade any
            // company file.
            var connection = new Connection(filePath);
            try
            {
                using (var context = new HuxleyDataContext(connection, false))
                {
                    // The version row with the highest RecordID is taken as the file's current
                    // state. First throws when the file has no version row.
                    var newest = context.Set<DbVersionInfo>().OrderByDescending(v => v.RecordID).First();
                    // Example: a file at schema 3 with target 2 throws; a file at 2 with target 2
                    // returns unchanged; a file at 1 with target 2 is upgraded.
                    if (newest.SchemaMajorVersion > targetSchemaVersion)
                    {
                        throw new NotSupportedException(string.Format(CultureInfo.InvariantCulture,
                            "A company file of schema version {0} cannot be upgraded to {1}", newest.SchemaMajorVersion, targetSchemaVersion));
                    }
                    if (newest.SchemaMajorVersion == targetSchemaVersion)
                    {
                        return;
                    }
                    // The schema changes run straight on the connection before the context saves
                    // anything, so the new version row is written only after every table and
                    // column exists.
                    AddMissingSchema(context, connection.DbConnection);
                    // The version recorded here is this assembly's own version, not the one passed
                    // to CreateDatabase.
                    var applicationVersion = typeof(CompanyFileManager).Assembly.GetName().Version;
                    // A new row is appended rather than the old one edited, so the next upgrade
                    // reads this row as the newest. The feature set mask is carried over
                    // unchanged.
                    context.Set<DbVersionInfo>().Add(new DbVersionInfo
                    {
                        SchemaMajorVersion = targetSchemaVersion,
                        SchemaMinorVersion = 0,
                        ApplicationVersion = applicationVersion.ToString(),
                        FeatureSetMask = newest.FeatureSetMask,
                        DateCreated = DateTime.Now
                    });
                    // Every licence row is stamped with the same version.
                    foreach (var licence in context.Set<Licence>())
                    {
                        licence.ProductVersion = applicationVersion;
                    }
                    context.SaveChanges();
                }
            }
            finally
            {
                connection.Close();
            }
        }

        private static void AddMissingSchema(HuxleyDataContext context, DbConnection dbConnection)
        {
            // Names are compared without case because SQLite treats table and index names that
            // way.
            var existing = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            using (var command = dbConnection.CreateCommand())
            {
                // sqlite_master lists every table and index by name, including the indexes SQLite
                // makes for itself.
                command.CommandText = "SELECT name FROM sqlite_master WHERE type IN ('table', 'index')";
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        existing.Add(reader.GetString(0));
                    }
                }
            }

            // The model's own creation script, in dependency order: each table or index the file lacks is made.
            var created = new Regex("^CREATE (?:UNIQUE )?(?:TABLE|INDEX) \"([^\"]+)\"");
            // Tables created here already have every model column, so the column pass below skips
            // them.
            var tablesMade = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            // The script is split at a semicolon that ends a line or the script. For example, a
            // CREATE TABLE statement followed on the next line by a CREATE INDEX statement yields
            // two statements.
            foreach (var statement in Regex.Split(context.Database.GenerateCreateScript(), @";\s*(?:\r?\n|$)")
                .Select(s => s.Trim()).Where(s => s.Length > 0))
            {
                var match = created.Match(statement);
                // Statements that create neither a table nor an index are skipped, as are objects
                // the file already has. An index on a new table is still made because its own name
                // is absent.
                if (match.Success && !existing.Contains(match.Groups[1].Value))
                {
                    Execute(dbConnection, statement);
                    // Only CREATE TABLE statements record a name here; index names are not kept.
                    if (statement.StartsWith("CREATE TABLE", StringComparison.Ordinal))
                    {
                        tablesMade.Add(match.Groups[1].Value);
                    }
                }
            }

            // Tables the file had gain the columns they lack; a required column takes its type's default.
            foreach (var table in context.Model.GetRelationalModel().Tables.Where(t => !tablesMade.Contains(t.Name)))
            {
                var columns = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                using (var command = dbConnection.CreateCommand())
                {
                    command.CommandText = "SELECT name FROM pragma_table_info(@table)";
                    var parameter = command.CreateParameter();
                    parameter.ParameterName = "@table";
                    parameter.Value = table.Name;
                    command.Parameters.Add(parameter);
                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            columns.Add(reader.GetString(0));
                        }
                    }
                }
                // Each column that the model has and the file lacks is added at the end of its
                // table. Existing columns are never altered or dropped.
                foreach (var column in table.Columns.Where(c => !columns.Contains(c.Name)))
                {
                    var sql = string.Format(CultureInfo.InvariantCulture, "ALTER TABLE \"{0}\" ADD COLUMN \"{1}\" {2}",
                        table.Name, column.Name, column.StoreType);
                    // SQLite refuses to add a NOT NULL column without a default, so existing rows
                    // receive the type's default value.
                    if (!column.IsNullable)
                    {
                        // The default comes from the first property mapped to the column: a value
                        // type's default instance, otherwise an empty string, written as a SQL
                        // literal by the column's type mapping. For example, a non-null int column
                        // gives "INTEGER NOT NULL DEFAULT 0".
                        var property = column.PropertyMappings.First().Property;
                        sql += " NOT NULL DEFAULT " + column.PropertyMappings.First().TypeMapping
                            .GenerateSqlLiteral(property.ClrType.IsValueType ? Activator.CreateInstance(property.ClrType) : string.Empty);
                    }
                    Execute(dbConnection, sql);
                }
            }
        }

        /// <summary>
        /// Runs one statement and does not read its result.
        /// </summary>
        private static void Execute(DbConnection dbConnection, string sql)
        {
            using (var command = dbConnection.CreateCommand())
            {
                command.CommandText = sql;
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Each DataTable is stored with a single save on its own connection, so if saving throws,
        /// none of its rows are kept.
        /// </summary>
        private void InsertRows(string tableName, DataTable rows)
        {
            var connection = new Connection(FilePath);
            try
            {
                using (var context = new HuxleyDataContext(connection, false))
                {
                    // The entity is found by its mapped table name, compared exactly, unlike
                    // column names, which ignore case.
                    var entityType = context.Model.GetEntityTypes().FirstOrDefault(t => t.GetTableName() == tableName)
                        ?? throw new InvalidOperationException("The company file has no table " + tableName);
                    // Only properties backed by a writable CLR property can be filled. Shadow
                    // properties have no PropertyInfo and are left out.
                    var properties = entityType.GetProperties()
                        .Where(p => p.PropertyInfo != null && p.PropertyInfo.CanWrite)
                        .ToDictionary(p => p.Name, StringComparer.OrdinalIgnoreCase);
                    // DataTable columns that name no writable property are ignored. Names match
                    // without regard to case.
                    var columns = rows.Columns.Cast<DataColumn>()
                        .Where(c => properties.ContainsKey(c.ColumnName))
                        .ToList();
                    // When the data carries RecordID, its values are used as keys; otherwise keys
                    // are numbered as described below.
                    var hasKey = columns.Any(c => string.Equals(c.ColumnName, nameof(EntityBase.RecordID), StringComparison.OrdinalIgnoreCase));
                    // Set<T>() is invoked through reflection because the entity type is known only
                    // at run time, and the result is read as IQueryable<EntityBase>, so the entity
                    // must derive from EntityBase. Example: existing RecordIDs 1, 2 and 7 give
                    // nextId 8; an empty table gives 1.
                    var nextId = 1 + ((IQueryable<EntityBase>)context.GetType().GetMethod(nameof(DbContext.Set), Type.EmptyTypes)
                        .MakeGenericMethod(entityType.ClrType).Invoke(context, null))
                        .Select(e => e.RecordID).AsEnumerable().DefaultIfEmpty(0).Max();
                    // Rows become entities in table row order. Without a RecordID column, the
                    // first row gets nextId, the second nextId + 1, and so on.
                    foreach (DataRow row in rows.Rows)
                    {
                        var entity = (EntityBase)Activator.CreateInstance(entityType.ClrType);
                        foreach (var column in columns)
                        {
                            var property = properties[column.ColumnName].PropertyInfo;
                            property.SetValue(entity, ConvertValue(row[column], property.PropertyType));
                        }
                        if (!hasKey)
                        {
                            entity.RecordID = nextId++;
                        }
                        context.Add(entity);
                    }
                    context.SaveChanges();
                }
            }
            finally
            {
                connection.Close();
            }
        }

        private static object ConvertValue(object value, Type type)
        {
            // Example: for int?, underlying is int and isNullable is true; for int, both are int
            // and isNullable is false; for string, isNullable is true.
            var underlying = Nullable.GetUnderlyingType(type) ?? type;
            var isNullable = !type.IsValueType || underlying != type;
            // Null, DBNull and empty text all mean no value, except that empty text stays a value
            // for a string property. So "" becomes 0 for an int property, null for int?, and
            // passes through as "" for a string.
            if (value == null || value == DBNull.Value || (value is string empty && empty.Length == 0 && underlying != typeof(string)))
            {
                return isNullable ? null : Activator.CreateInstance(type);
            }
            // A value already of the target type is returned as it is.
            if (underlying.IsInstanceOfType(value))
            {
                return value;
            }
            var text = value as string;
            // Enum text is parsed by name without regard to case. A number is first converted to
            // the enum's underlying type and then mapped; for example, a long 2 for an int-based
            // enum becomes the enum value 2.
            if (underlying.IsEnum)
            {
                return text != null
                    ? Enum.Parse(underlying, text, true)
                    : Enum.ToObject(underlying, Convert.ChangeType(value, Enum.GetUnderlyingType(underlying), CultureInfo.InvariantCulture));
            }
            // Besides what bool.Parse accepts ("True" or "False" in any case), "1" and "0" are
            // also allowed. So "1" gives true, "false" gives false, and "yes" throws a
            // FormatException.
            if (underlying == typeof(bool) && text != null)
            {
                return text == "1" || (text != "0" && bool.Parse(text));
            }
            // A Guid is parsed from its text form, even when the value is not a string.
            if (underlying == typeof(Guid))
            {
                return Guid.Parse(text ?? value.ToString());
            }
            // Date text is read with the invariant culture, so the same text gives the same date
            // on every machine.
            if (underlying == typeof(DateTime) && text != null)
            {
                return DateTime.Parse(text, CultureInfo.InvariantCulture);
            }
            // Anything else, such as a long for an int property or text for a decimal, goes
            // through Convert.ChangeType with the invariant culture. A value that cannot be
            // converted or does not fit throws.
            return Convert.ChangeType(value, underlying, CultureInfo.InvariantCulture);
        }
    }
}
