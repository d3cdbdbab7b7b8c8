/*
 * Marks a postable component as expensed and adds no members of its own.
 */
namespace VALNEVIK.Huxley.API.Entities
{
    public interface IExpensedComponent : IPostableComponent
    {
    }
}
