/*
 * Marks a postable component as withheld; adds no members of its own.
 */
namespace VALNEVIK.Huxley.API.Entities
{
    public interface IWithheldComponent : IPostableComponent
    {
    }
}
