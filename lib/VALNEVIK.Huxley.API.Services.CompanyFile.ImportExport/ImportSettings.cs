namespace VALNEVIK.Huxley.API.Services.CompanyFile.ImportExport
{
    /// <summary>
    /// What an import through the bridge reads and how it treats records already in the file.
    /// </summary>
    public class ImportSettings
    {
    }
}
