/*
 * Supplies named SQL texts read from embedded resources, choosing the dialect from the database
 * connection in use. Callers get an instance through Init, which maps the connection's concrete
 * class name to a DatabaseType. Each property then fetches its query by name from the resource set
 * rooted at the namespace prefix below.
 */
using System.Data.Common;
using VALNEVIK.Huxley.DataAccessLayer.Resources;
using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.Services.Resources
{
    internal class SqlEmbeddedQueries : BaseSqlQueries
    {
        /// <summary>
        /// Private, so Init is the only way to create an instance.
        /// </summary>
        private SqlEmbeddedQueries(DatabaseType databaseType)
            : base(databaseType, "SqlEmbeddedQueries")
        { }

        public static SqlEmbeddedQueries Init(DbConnection connection)
        {
            return new SqlEmbeddedQueries(GetTypeByConnectionName(connection.GetType().Name));
        }

        protected override string GetResourceFileBaseName(string resourceName)
        {
            return string.Format("VALNEVIK.Huxley.Services.Resources.{0}", resourceName);
        }

        protected override DatabaseType GetDefaultDatabaseType()
        {
            return DatabaseType.SqlServer;
        }

        /// <summary>
        /// Each property passes its own name as the resource key, so renaming one needs a matching
        /// resource entry.
        /// </summary>
        public string Secondary_Activity_Query
        {
            get
            {
                return GetSqlFromResourceFile("Secondary_Activity_Query");
            }
        }

        public string Secondary_Budget_Amount_Query
        {
            get
            {
                return GetSqlFromResourceFile("Secondary_Budget_Amount_Query");
            }
        }

        public string Secondary_Current_Balance_Query
        {
            get
            {
                return GetSqlFromResourceFile("Secondary_Current_Balance_Query");
            }
        }

        public string Secondary_Opening_Balance_Query
        {
            get
            {
                return GetSqlFromResourceFile("Secondary_Opening_Balance_Query");
            }
        }

        public string Select_Hierarchy_Query
        {
            get
            {
                return GetSqlFromResourceFile("Select_Hierarchy_Query");
            }
        }
    }
}
