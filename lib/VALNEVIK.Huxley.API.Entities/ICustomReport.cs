/*
 * A named custom report with a description, and its content kept as a string.
 */
using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities
{
    public interface ICustomReport : IAggregateRoot
    {
        int Id { get; }

        string Name { get; set; }

        string Description { get; set; }

        string Content { get; set; }
    }
}
