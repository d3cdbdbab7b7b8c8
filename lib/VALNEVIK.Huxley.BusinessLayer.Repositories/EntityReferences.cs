using System;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.EntityFrameworkCore;
using VALNEVIK.Huxley.DataAccessLayer;

namespace VALNEVIK.Huxley.BusinessLayer.Repositories
{
    /// <summary>
    /// Moves every reference to one record of an entity onto another, found from the data context's model: each
    /// column, in every table of the file, whose name ends with one of the entity's id names (AccountId,
    /// FreightAccountId, AccountRecordId...). What is the entity's own stays, for the services merge or delete it with
    /// the entity: its tables (named after it: registers, balances, details), its parts (rows the model ties to it by a
    /// foreign key: addresses, a tax code's accounts), and the figures summed per job or category and period (the
    /// ...Register, ...Balance and ...Cache tables). The rows change in the file at once (in the unit of work's
    /// transaction, if any), so that the delete of the combined record finds them moved.
    /// </summary>
    public static class EntityReferences
    {
        public static void Move(HuxleyDataContext context, string entityName, int fromId, int toId, params string[] idNames)
        {
            foreach (var table in context.Model.GetRelationalModel().Tables
                .Where(t => !t.Name.StartsWith(entityName, StringComparison.Ordinal) && !Regex.IsMatch(t.Name, "(Register|Balance|Cache)$")))
            {
                foreach (var column in table.Columns.Where(c => idNames.Any(n => c.Name.EndsWith(n, StringComparison.OrdinalIgnoreCase))
                    && !c.PropertyMappings.Any(m => m.Property.IsForeignKey())))
                {
                    context.Database.ExecuteSqlRaw($"UPDATE \"{table.Name}\" SET \"{column.Name}\" = {{0}} WHERE \"{column.Name}\" = {{1}}", toId, fromId);
                }
            }
        }
    }
}
