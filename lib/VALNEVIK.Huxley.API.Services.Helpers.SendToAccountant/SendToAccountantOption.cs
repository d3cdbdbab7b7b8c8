/*
 * Which data goes to an accountant, or Unspecified.
 */
namespace VALNEVIK.Huxley.API.Services.Helpers.SendToAccountant
{
    public enum SendToAccountantOption
    {
        Unspecified,
        BasData,
        BasAndGlData
    }
}
