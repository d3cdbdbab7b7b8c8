namespace VALNEVIK.Huxley.API.Services.CompanyFile.ImportExport
{
    /// <summary>
    /// An import file opened for reading.
    /// </summary>
    public interface IImportExportContext
    {
    }
}
