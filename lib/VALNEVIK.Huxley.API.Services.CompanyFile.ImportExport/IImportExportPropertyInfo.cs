namespace VALNEVIK.Huxley.API.Services.CompanyFile.ImportExport
{
    /// <summary>
    /// A property an import can fill.
    /// </summary>
    public interface IImportExportPropertyInfo
    {
    }
}
