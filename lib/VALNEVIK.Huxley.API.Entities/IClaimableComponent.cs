/*
 * Marks a postable component as claimable and adds no members of its own.
 */
namespace VALNEVIK.Huxley.API.Entities
{
    public interface IClaimableComponent : IPostableComponent
    {
    }
}
