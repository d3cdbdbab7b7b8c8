namespace VALNEVIK.Huxley.API.Services.CompanyFile.ImportExport
{
    /// <summary>
    /// Values an import keeps between records.
    /// </summary>
    public interface IDataCache
    {
    }
}
