namespace VALNEVIK.Huxley.API.Services.CompanyFile.ImportExport
{
    /// <summary>
    /// A property of an import and the column (index and header) of the file mapped to it; -1 when unmapped.
    /// </summary>
    public class ImportPropertyMapping
    {
        public string Property { get; set; }

        public int ColumnIndex { get; set; } = -1;

        public string Header { get; set; }

        public bool IsMapped { get; set; }
    }
}
