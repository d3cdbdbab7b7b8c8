using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities
{
    /// <summary>
    /// A named value kept with the company file; the typed sub-interfaces hold the value.
    /// </summary>
    public interface ICompanyProperty : IAggregateRoot
    {
        int Id { get; }

        string Name { get; set; }
    }
}
