using VALNEVIK.Huxley.API.Core;
using VALNEVIK.Huxley.API.Services.Core;

namespace VALNEVIK.Huxley.BusinessLayer.Framework.Core
{
    /// <summary>
    /// Base of every service: the application that created it.
    /// </summary>
    public abstract class ServiceBase : IServiceBase
    {
        protected ServiceBase(IApplication application)
        {
            Application = application;
        }

        public IApplication Application { get; }
    }
}
