// Stand-in for the core services SDK (the maker's online user-invitation service), which cannot be had.
using VALNEVIK.CoreServices.SDK.Models;

namespace VALNEVIK.CoreServices.SDK.Services
{
    public interface ICoreServicesApiClient
    {
        void InviteOnlineUser(NewUserInvitation invitation);
    }
}
