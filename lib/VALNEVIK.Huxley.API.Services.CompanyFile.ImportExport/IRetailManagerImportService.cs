using VALNEVIK.Huxley.API.Services.Core;

namespace VALNEVIK.Huxley.API.Services.CompanyFile.ImportExport
{
    /// <summary>
    /// Imports the sales of the retail product.
    /// </summary>
    public interface IRetailManagerImportService : IService
    {
    }
}
