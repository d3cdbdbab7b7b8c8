// Stand-in for the core services SDK (the maker's online user-invitation service), which cannot be had.
namespace VALNEVIK.CoreServices.SDK.Enums
{
    public enum UserInvitationType
    {
        TrialUser,
        OnlineAdministrator
    }
}
