using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>A category that transactions are tracked by (a branch, a department...).</summary>
    public interface ICategory : IAggregateRoot
    {
        int Id { get; }

        string Identifier { get; set; }

        string Name { get; set; }

        string Description { get; set; }
    }
}
