/*
 * Exposes an integer system entitlement and a read-only flag, and neither can be set.
 */
namespace VALNEVIK.Huxley.API.Entities
{
    public interface IEntitlement
    {
        int SystemEntitlement { get; }

        bool IsReadOnly { get; }
    }
}
