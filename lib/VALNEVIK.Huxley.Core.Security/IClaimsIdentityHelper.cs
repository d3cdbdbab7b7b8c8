namespace VALNEVIK.Huxley.Core.Security
{
    /// <summary>
    /// Who the host says is logged on (its claims identity).
    /// </summary>
    public interface IClaimsIdentityHelper
    {
        string GetLoggedOnUserId();
    }
}
