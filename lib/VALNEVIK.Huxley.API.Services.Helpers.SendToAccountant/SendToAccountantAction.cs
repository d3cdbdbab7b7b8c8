/*
 * Whether the packed files are emailed or saved.
 */
namespace VALNEVIK.Huxley.API.Services.Helpers.SendToAccountant
{
    public enum SendToAccountantAction
    {
        Email,
        Save
    }
}
