using System.Reflection;

namespace VALNEVIK.Huxley.API.Security.Authorisation
{
    /// <summary>
    /// Decides whether the current user may call a service method; throws when not.
    /// </summary>
    public interface IAuthorizationManager
    {
        void Authorize(MethodBase method);
    }
}
