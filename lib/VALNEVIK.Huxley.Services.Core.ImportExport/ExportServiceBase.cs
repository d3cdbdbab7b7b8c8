using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Entities;
using VALNEVIK.Huxley.API.Services.CompanyFile.ImportExport;
using VALNEVIK.Huxley.API.Services.Entities;
using VALNEVIK.Huxley.API.Services.Helpers.ImportExportService;
using VALNEVIK.Huxley.Services.Core;

namespace VALNEVIK.Huxley.Services.Core.ImportExport
{
    /// <summary>
    /// Writes the records of one kind to a delimited text file: one line a record, the mapped properties
    /// (a mapping's Property names a property, "A.B" a nested one) in column-number order, tab- or
    /// comma-separated, with the header line when column names are given. The subclass reads the records
    /// from the entity services and applies its criteria.
    /// </summary>
    public abstract class ExportServiceBase<T> : Service, IExportService where T : class
    {
        private ICardService _cardService;

        protected ExportServiceBase(ICompanyFile cf) : base(cf)
        {
        }

        public event ExportProgress ExportProgress;

        /// <summary>The records to export, with the subtype's criteria (an empty array when none) applied.</summary>
        protected abstract IEnumerable<T> GetRecords(object[] criterias);

        public Stream ExportData(string format, IList<PropertyMapping> mappings, object[] parameters, object[] criterias, string fileName, IList<string> columnNames)
        {
            var records = GetRecords(criterias ?? new object[0]).ToList();
            var separator = GetSeparator(format);
            // Header name i belongs to mapping i; both are written in column-number order.
            var columns = Enumerable.Range(0, mappings.Count).OrderBy(i => mappings[i].ColumnNumber).ToList();

            var stream = new FileStream(fileName, FileMode.Create, FileAccess.ReadWrite);
            using (var writer = new StreamWriter(stream, new UTF8Encoding(false), 4096, true))
            {
                if (columnNames != null)
                    writer.WriteLine(string.Join(separator, columns.Select(i => Quote(columnNames[i], separator))));
                for (int n = 0; n < records.Count; n++)
                {
                    writer.WriteLine(string.Join(separator, columns.Select(i => Quote(ToText(GetValue(records[n], mappings[i].Property)), separator))));
                    if (ExportProgress != null)
                        ExportProgress(this, new ExportProgressEventArgs((n + 1) * 100 / records.Count));
                }
            }
            stream.Position = 0;
            return stream;
        }

        /// <summary>The format is an ImportExportFormat name; any other text is taken as the separator itself.</summary>
        protected internal static string GetSeparator(string format)
        {
            ImportExportFormat known;
            if (Enum.TryParse(format, true, out known))
                return known == ImportExportFormat.CommaSeparated ? "," : "\t";
            return string.IsNullOrEmpty(format) ? "\t" : format;
        }

        private static string Quote(string text, string separator)
        {
            if (text.Contains(separator) || text.Contains("\"") || text.Contains("\n") || text.Contains("\r"))
                return "\"" + text.Replace("\"", "\"\"") + "\"";
            return text;
        }

        private static string ToText(object value)
        {
            if (value == null)
                return string.Empty;
            if (value is DateTime)
                return ((DateTime)value).ToString("d", CultureInfo.CurrentCulture);
            var formattable = value as IFormattable;
            return formattable != null ? formattable.ToString(null, CultureInfo.CurrentCulture) : value.ToString();
        }

        /// <summary>The value of a property path ("Name", "Register.Balance") of a record; spaces in the path are ignored.</summary>
        protected internal static object GetValue(object record, string path)
        {
            object value = record;
            foreach (var name in path.Replace(" ", string.Empty).Split('.'))
            {
                if (value == null)
                    return null;
                value = FindProperty(value.GetType(), name).GetValue(value);
            }
            return value;
        }

        /// <summary>The property that one name of a path names: the type's own, or one of its interfaces'.</summary>
        protected internal static PropertyInfo FindProperty(Type type, string name)
        {
            var property = type.GetProperties().Concat(type.GetInterfaces().SelectMany(t => t.GetProperties()))
                .FirstOrDefault(p => p.Name == name && p.GetIndexParameters().Length == 0);
            if (property == null)
                throw new ArgumentException(string.Format("{0} has no property {1}.", type.Name, name), "path");
            return property;
        }

        /// <summary>Whether the record's date lies in [from, to] (days); a null bound does not limit.</summary>
        protected static bool InRange(object record, string dateProperty, object from, object to)
        {
            var date = GetValue(record, dateProperty) as DateTime?;
            if (date == null)
                return from == null && to == null;
            return (from == null || date.Value.Date >= ((DateTime)from).Date) && (to == null || date.Value.Date <= ((DateTime)to).Date);
        }

        /// <summary>Whether the card has every identifier letter asked for (no letters asks for nothing).</summary>
        protected static bool HasIdentifiers(ICard card, object identifiers)
        {
            var wanted = identifiers as string;
            return string.IsNullOrEmpty(wanted) || (card != null && wanted.All(c => (card.Identifier ?? string.Empty).IndexOf(c) >= 0));
        }

        /// <summary>Whether the card that the record's card-id property names has the identifier letters.</summary>
        protected bool CardHasIdentifiers(object record, string cardIdProperty, object identifiers)
        {
            if (string.IsNullOrEmpty(identifiers as string))
                return true;
            var cardId = GetValue(record, cardIdProperty) as int?;
            if (cardId == null)
                return false;
            if (_cardService == null)
                _cardService = CompanyFile.Application.CreateService<ICardService>(CompanyFile);
            return HasIdentifiers(_cardService.GetItemById(cardId.Value), identifiers);
        }
    }
}
