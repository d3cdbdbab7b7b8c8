/*
 * A postable tax component, with an AccountId, adding no members of its own.
 */
namespace VALNEVIK.Huxley.API.Entities
{
    public interface IPostEventComponent : IPostableComponent
    {
    }
}
