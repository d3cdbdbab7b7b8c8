/*
 * A card type that adds nothing to ICard's members.
 */
namespace VALNEVIK.Huxley.API.Entities
{
    public interface IPersonal : ICard
    {
    }
}
