/*
 * One value of a custom list, linked to that list by CustomListId.
 */
using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities
{
    public interface ICustomListValue : IAggregateRoot
    {
        int Id { get; }

        int CustomListId { get; set; }

        string Value { get; set; }
    }
}
