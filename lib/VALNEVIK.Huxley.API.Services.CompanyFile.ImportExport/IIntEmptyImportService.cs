namespace VALNEVIK.Huxley.API.Services.CompanyFile.ImportExport
{
    /// <summary>
    /// The import service that stands for "no import type chosen yet".
    /// </summary>
    public interface IIntEmptyImportService : IImportService
    {
        IImportService InternalService { get; }
    }
}
