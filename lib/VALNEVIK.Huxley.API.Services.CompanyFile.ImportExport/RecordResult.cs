namespace VALNEVIK.Huxley.API.Services.CompanyFile.ImportExport
{
    /// <summary>
    /// What became of one record of an import done through the bridge.
    /// </summary>
    public class RecordResult : IImportResult
    {
        public ImportResultType Type { get; set; }
    }
}
