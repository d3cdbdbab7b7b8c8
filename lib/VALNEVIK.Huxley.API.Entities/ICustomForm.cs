/*
 * A named custom form whose content is kept as text, with optional numeric form type and form
 * category.
 */
using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities
{
    public interface ICustomForm : IAggregateRoot
    {
        int Id { get; }

        string Name { get; set; }

        int? FormType { get; set; }

        int? FormCategory { get; set; }

        string Content { get; set; }
    }
}
