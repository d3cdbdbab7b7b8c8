using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Services.Core
{
    /// <summary>
    /// A service that belongs to an application.
    /// </summary>
    public interface IServiceBase
    {
        IApplication Application { get; }
    }
}
