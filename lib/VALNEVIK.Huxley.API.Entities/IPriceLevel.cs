/*
 * A named price level with a short Index and an IsSystem flag.
 */
using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities
{
    public interface IPriceLevel : IAggregateRoot
    {
        int Id { get; }

        string Name { get; set; }

        short Index { get; set; }

        bool IsSystem { get; set; }
    }
}
