namespace VALNEVIK.Huxley.API.Services.CompanyFile.ImportExport
{
    /// <summary>
    /// Which column of an import or export file holds a property.
    /// </summary>
    public class PropertyMapping
    {
        public string Property { get; set; }

        public int ColumnNumber { get; set; }
    }
}
