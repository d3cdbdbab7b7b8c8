namespace VALNEVIK.Huxley.API.Services.CompanyFile.ImportExport
{
    /// <summary>
    /// What became of one record of an import.
    /// </summary>
    public interface IImportResult
    {
        ImportResultType Type { get; }
    }
}
