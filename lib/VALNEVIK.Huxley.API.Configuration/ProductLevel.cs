/*
 * Numbers the product level: Standard is 0 and so the default, and Lite is 1.
 */
namespace VALNEVIK.Huxley.API.Configuration
{
    public enum ProductLevel
    {
        Standard = 0,
        Lite = 1
    }
}
