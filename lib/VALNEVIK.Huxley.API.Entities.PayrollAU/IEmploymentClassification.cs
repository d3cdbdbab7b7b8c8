using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.Huxley.API.Entities.PayrollAU
{
    /// <summary>
    /// An employment classification of the company file.
    /// </summary>
    public interface IEmploymentClassification : IAggregateRoot
    {
        int Id { get; }

        string Description { get; set; }
    }
}
