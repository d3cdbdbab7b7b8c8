using VALNEVIK.Huxley.API.Services.Core;

namespace VALNEVIK.Huxley.API.Services.CompanyFile.ImportExport
{
    /// <summary>
    /// Takes in the journal an accountant sends back.
    /// </summary>
    public interface IReceiveFromAccountantService : IService
    {
    }
}
