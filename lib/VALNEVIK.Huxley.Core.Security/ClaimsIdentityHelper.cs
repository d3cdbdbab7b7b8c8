using System.Security.Claims;
using System.Threading;

namespace VALNEVIK.Huxley.Core.Security
{
    /// <summary>
    /// The logged-on user's id from the thread's claims principal (null when the host set none).
    /// </summary>
    public class ClaimsIdentityHelper : IClaimsIdentityHelper
    {
        public string GetLoggedOnUserId()
        {
            var principal = Thread.CurrentPrincipal as ClaimsPrincipal;
            return principal?.FindFirst(ClaimTypes.NameIdentifier)?.Value;
        }
    }
}
