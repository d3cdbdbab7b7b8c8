namespace VALNEVIK.Huxley.API.Enums
{
    /// <summary>
    /// What a user-audit entry records.
    /// </summary>
    public enum UserAuditEventType
    {
        LoginSuccessful = 1,
        LoginFailure = 2,
        Logout = 3,
        PasswordChanged = 4,
        PasswordChangeFailure = 5
    }
}
