namespace VALNEVIK.Huxley.API.Services.CompanyFile.ImportExport
{
    /// <summary>
    /// What an import file says about itself.
    /// </summary>
    public class ImportMetadata
    {
    }
}
