namespace VALNEVIK.Huxley.API.Services.Helpers.NewCompanyFileService
{
    /// <summary>
    /// A user that a new company file is made with besides its own users, with the name of the role it has.
    /// </summary>
    public interface IPartnerUser
    {
        string Name { get; }

        string Password { get; }

        string Email { get; }

        bool IsAdvisor { get; }

        bool InviteUser { get; }

        bool IsOnlineAdministrator { get; }

        string Role { get; }
    }
}
